// Stand-in for Crashlytics (namespace CrashlyticsKit): a recorded exception is printed, not sent.
using System;

namespace CrashlyticsKit
{
    public class Crashlytics
    {
        public static Crashlytics Instance { get; } = new Crashlytics();

        public void RecordException(Exception exception)
        {
            Console.Error.WriteLine("[crashlytics] " + exception);
        }
    }
}
