// Stand-in for the maker's tracing library (MinoTia.Tracing), which can't be had:
// writes one line through System.Diagnostics.Trace on entry and on exit, when the caller turns it on.
using System;
using System.Diagnostics;
using System.Reflection;

namespace MinoTia.Tracing
{
    public static class IWTrace
    {
        public static bool IsEntryEnabled { get; set; }

        public static bool IsExitEnabled { get; set; }

        public static void Entry(MethodBase method, DateTime entryTime)
        {
            Trace.WriteLine(string.Format("{0:O} Entry {1}.{2}", entryTime,
                method.DeclaringType, method.Name));
        }

        public static void Exit(MethodBase method, DateTime exitTime, DateTime entryTime)
        {
            Trace.WriteLine(string.Format("{0:O} Exit {1}.{2} ({3} ms)", exitTime,
                method.DeclaringType, method.Name, (exitTime - entryTime).TotalMilliseconds));
        }
    }
}
