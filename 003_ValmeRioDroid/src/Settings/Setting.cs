namespace ValmeRio.Droid.Settings
{
    /// <summary>
    /// App settings for list cells; no cell reads any yet.
    /// </summary>
    public static class Setting
    {
    }
}
