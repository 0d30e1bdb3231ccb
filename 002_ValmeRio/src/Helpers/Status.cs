namespace ValmeRio.Helpers
{
    public enum Status
    {
        /// <summary>
        /// Success is 0, so default(Status) and any unset field read as Success.
        /// </summary>
        Success, Failure
    }
}
