// Namespaces the code imports without using anything from them. A namespace exists only while it
// holds a type, so each gets an empty one.
namespace ValmeRio.Helpers.Ext
{
    internal static class NamespaceMarker { }
}
namespace ValmeRio.Interfaces
{
    internal static class NamespaceMarker { }
}
namespace ValmeRio.Enums
{
    internal static class NamespaceMarker { }
}
namespace ValmeRio.Factories
{
    internal static class NamespaceMarker { }
}
namespace ValmeRio.Draw
{
    internal static class NamespaceMarker { }
}
namespace ValmeRio.Services.Stations
{
    internal static class NamespaceMarker { }
}
namespace ValmeRio.Services.Bookings
{
    internal static class NamespaceMarker { }
}
