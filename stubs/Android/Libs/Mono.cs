// Stand-in for the Mono-only part of the base class library that Xamarin.Android apps can use.
namespace System
{
    // Mono's weak-reference field marker; plain .NET keeps the reference strong.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class WeakAttribute : Attribute
    {
    }
}
