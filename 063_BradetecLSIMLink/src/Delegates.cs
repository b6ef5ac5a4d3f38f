/*
 * Declares the stdcall callback signatures that native code calls with UTF-16 strings. A token
 * move carries the previous and current element's name and data, a statistics change carries one
 * element, and a time change carries only the time.
 */
using System.Runtime.InteropServices;

namespace Bradetec.LSIM.Link
{
    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    internal delegate void TokenMovementEventHandler(int tokenId, double time, string previousName, string previousData, string currentName, string currentData);

    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    internal delegate void StatisticsChangedEventHandler(int tokenId, double time, string elementName, string elementData);

    [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
    internal delegate void TimeChangedEventHandler(double time);

    // ReplicationDeleteHandler, a plain managed event delegate, is declared in Replication.cs.
}
