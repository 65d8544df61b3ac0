// Stand-in for MvvmCross 5's platform services (MvvmCross.Platform.Platform): the main-thread dispatcher
// a platform registers; without one, work asked for the main thread runs on the caller's thread.
using System;

namespace MvvmCross.Platform.Platform
{
    public interface IMvxMainThreadDispatcher
    {
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);
    }
}
