using System.Management;
using System.Timers;
using System.Windows.Interop;

namespace caffeine
{
    // As applications open and close, notifies interested parties of the changes
    internal delegate void ApplicationLifecycleEvent(int processId, InjectedGame application);
    } // namespace caffeine
