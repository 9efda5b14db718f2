using System;
using System.IO;

namespace Torritix.DordeTor.Client.Logger
{
    /// <summary>
    /// LogManager : Hands out loggers that append to a log file, never to the console
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// Get a logger for a type
        /// </summary>
        /// <param name="type">Type whose name is written on each line</param>
        /// <param name="logFilePath">Path of the log file; null means "type name.log" in the program's folder</param>
        public static ILogger GetLogger(Type type, string logFilePath)
        {
            return new FileLogger(type.Name, logFilePath ?? Path.Combine(AppContext.BaseDirectory, type.Name + ".log"));
        }

        /// <summary>
        /// FileLogger : Appends one line a message: time, level, type name, message
        /// </summary>
        private sealed class FileLogger : ILogger
        {
            private readonly string _typeName;
            private readonly string _filePath;

            public FileLogger(string typeName, string filePath)
            {
                _typeName = typeName;
                _filePath = filePath;
            }

            public void Debug(string message) => Write("DEBUG", message);

            public void Info(string message) => Write("INFO", message);

            public void Error(string message) => Write("ERROR", message);

            private void Write(string level, string message)
            {
                File.AppendAllText(_filePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} {level} {_typeName} - {message}{Environment.NewLine}");
            }
        }
    }
}
