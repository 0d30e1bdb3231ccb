namespace ValmeRio.Helpers
{
    public enum Status
    {
        /// <summary>
        /// Success is 0, so default(Status) and any unset field read as Success.
        /// </summary>
        Success, Failure,
        /// <summary>
        /// A refusal the server names as such, e.g. an e-mail address that is already taken.
        /// </summary>
        Error,
        // Other names the Android code uses for the same results.
        Succeeded = Success, OK = Success, Ok = Success, Failed = Failure
    }
}
