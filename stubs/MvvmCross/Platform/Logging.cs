// Stand-in for MvvmCross 5's logging (MvvmCross.Platform.Logging): the log interface, its level
// helpers, and a log that writes to the console from a given level up.
using System;

namespace MvvmCross.Platform.Logging
{
    public enum MvxLogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }

    public interface IMvxLog
    {
        /// <summary>Writes the message at <paramref name="logLevel"/>; a null message only asks whether that level is on.</summary>
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }

    public static class MvxLogExtensions
    {
        public static void Trace(this IMvxLog log, string message) { log.Log(MvxLogLevel.Trace, () => message); }
        public static void Trace(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Trace, messageFunc); }
        public static void Debug(this IMvxLog log, string message) { log.Log(MvxLogLevel.Debug, () => message); }
        public static void Debug(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Debug, messageFunc); }
        public static void Info(this IMvxLog log, string message) { log.Log(MvxLogLevel.Info, () => message); }
        public static void Info(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Info, messageFunc); }
        public static void Warn(this IMvxLog log, string message) { log.Log(MvxLogLevel.Warn, () => message); }
        public static void Warn(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Warn, messageFunc); }
        public static void Error(this IMvxLog log, string message) { log.Log(MvxLogLevel.Error, () => message); }
        public static void Error(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Error, messageFunc); }
        public static void ErrorException(this IMvxLog log, string message, Exception exception) { log.Log(MvxLogLevel.Error, () => message, exception); }
    }

    /// <summary>Writes each entry at or above <see cref="MinimumLevel"/> to standard error, so standard output stays the screen's.</summary>
    public class MvxConsoleLog : IMvxLog
    {
        public MvxConsoleLog(MvxLogLevel minimumLevel = MvxLogLevel.Info)
        {
            MinimumLevel = minimumLevel;
        }

        public MvxLogLevel MinimumLevel { get; set; }

        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters)
        {
            if (logLevel < MinimumLevel)
                return false;
            if (messageFunc == null)
                return true;
            var message = messageFunc();
            if (formatParameters != null && formatParameters.Length > 0)
                message = string.Format(message, formatParameters);
            Console.Error.WriteLine($"[{logLevel}] {message}" + (exception != null ? $" {exception}" : ""));
            return true;
        }
    }
}
