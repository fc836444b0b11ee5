using System;
using System.IO;
using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    /// <summary>
    /// Appends one line per message to the file given to Init. maxSeverity names a MessageSeverity
    /// (for example "WarningMessage" or "2"); messages above it are dropped, and an empty or unknown
    /// name keeps every message. Before Init nothing is written.
    /// </summary>
    public static class Logger
    {
        private static readonly object sync = new object();
        private static string logFile;
        private static MessageSeverity maxSeverity = MessageSeverity.InfoMessage;

        public static void Init(string maxSeverity, string file)
        {
            MessageSeverity severity;
            Logger.maxSeverity = Enum.TryParse(maxSeverity, true, out severity) ? severity : MessageSeverity.InfoMessage;
            logFile = file;
        }

        public static void LogInfo(object sender, string fmt, params object[] args)
        {
            Write(MessageSeverity.InfoMessage, sender, fmt, args);
        }

        public static void LogWarn(object sender, string fmt, params object[] args)
        {
            Write(MessageSeverity.WarningMessage, sender, fmt, args);
        }

        private static void Write(MessageSeverity severity, object sender, string fmt, object[] args)
        {
            if (logFile == null || severity > maxSeverity)
                return;

            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}: {3}{4}", DateTime.Now,
                severity == MessageSeverity.WarningMessage ? "WARN" : "INFO",
                sender == null ? "-" : sender.GetType().Name, args.Length > 0 ? string.Format(fmt, args) : fmt, Environment.NewLine);
            try
            {
                lock (sync)
                    File.AppendAllText(logFile, line);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }
    }
}
