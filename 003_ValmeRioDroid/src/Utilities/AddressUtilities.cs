namespace ValmeRio.Droid.Utilities
{
    /// <summary>
    /// Address helpers for list cells; no cell uses any yet.
    /// </summary>
    public static class AddressUtilities
    {
    }
}
