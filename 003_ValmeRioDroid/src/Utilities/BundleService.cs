namespace ValmeRio.Droid.Utilities
{
    /// <summary>
    /// Device details for the support e-mails, filled once when the application starts.
    /// </summary>
    public static class BundleService
    {
        public static string DeviceType;
        public static string UUID;
        public static int WidthPixel;
        public static int HeightPixel;
        public static float Scale;
    }
}
