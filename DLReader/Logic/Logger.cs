using System;
using Dalrifen.BookEngine;

namespace DLReader.Logic
{
    /// <summary>
    /// Writes the program's messages to the engine's library log, whose output file Init sets (the
    /// engine writes its own messages there too). maxSeverity names a MessageSeverity (for example
    /// "WarningMessage" or "2"); messages above it are dropped, and an empty or unknown name keeps
    /// every message. Before Init nothing is written.
    /// </summary>
    public static class Logger
    {
        private static ILibraryLog log;
        private static MessageSeverity maxSeverity = MessageSeverity.InfoMessage;

        public static void Init(string maxSeverity, string file)
        {
            MessageSeverity severity;
            Logger.maxSeverity = Enum.TryParse(maxSeverity, true, out severity) ? severity : MessageSeverity.InfoMessage;
            log = new LibraryLogClass();
            log.OutputFile = file;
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
            if (log == null || severity > maxSeverity)
                return;

            log.Write(string.Format("{0}: {1}", sender == null ? "-" : sender.GetType().Name, args.Length > 0 ? string.Format(fmt, args) : fmt), severity);
        }
    }
}
