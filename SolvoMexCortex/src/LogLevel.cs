namespace SolvoMex.Cortex
{
    /// <summary>
    /// Log Level
    /// </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Values start at 1 and rise with verbosity. They are passed to native as ints, so their
        /// order and values matter.
        /// </summary>
        Error = 1,
        Warning,
        Info,
        Debug,
        Trace
    }
}
