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
        /// <summary>Writes the message at <paramref name="logLevel"/>; false when that level is off.</summary>
        bool Log(MvxLogLevel logLevel, Func<string> messageFunc);
    }

    public static class MvxLogExtensions
    {
        public static void Trace(this IMvxLog log, string message) { log.Log(MvxLogLevel.Trace, () => message); }
        public static void Debug(this IMvxLog log, string message) { log.Log(MvxLogLevel.Debug, () => message); }
        public static void Debug(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Debug, messageFunc); }
        public static void Warn(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Warn, messageFunc); }
        public static void Error(this IMvxLog log, string message) { log.Log(MvxLogLevel.Error, () => message); }
        public static void Error(this IMvxLog log, Func<string> messageFunc) { log.Log(MvxLogLevel.Error, messageFunc); }
    }

    /// <summary>Writes each entry at or above <see cref="MinimumLevel"/> to standard error, so standard output stays the screen's.</summary>
    public class MvxConsoleLog : IMvxLog
    {
        private const MvxLogLevel MinimumLevel = MvxLogLevel.Info;

        public bool Log(MvxLogLevel logLevel, Func<string> messageFunc)
        {
            if (logLevel < MinimumLevel)
                return false;
            Console.Error.WriteLine($"[{logLevel}] {messageFunc()}");
            return true;
        }
    }
}
