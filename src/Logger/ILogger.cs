namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// ILogger : Writes messages of one type to its log file
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Log a debug message
        /// </summary>
        void Debug(string message);

        /// <summary>
        /// Log an information message
        /// </summary>
        void Info(string message);

        /// <summary>
        /// Log an error message
        /// </summary>
        void Error(string message);
    }
}
