/*
 * Pairs a Status outcome with a message text for a command's result.
 */
namespace ValmeRio.Helpers
{
    public class CmdResult
    {
        public Status Result { get; set; }
        public string Message { get; set; }
    }
}
