namespace GalbeRio.Common
{
    /// <summary>
    /// The log category, which names the log file: one file per category per day.
    /// </summary>
    public enum LogFile
    {
        Trace,
        Error,
    }
}
