/*
 * P/Invoke declarations for kernel32 console functions; passing ATTACH_PARENT_PROCESS (-1) to
 * AttachConsole attaches to the parent process's console.
 */
using System.Runtime.InteropServices;
using System;

namespace PrireNor.Commons.Console
{
    public static class ConsoleNativeMethods
    {
        public const int ATTACH_PARENT_PROCESS = -1;

        [DllImport("kernel32.dll")]
        public static extern bool AttachConsole(int dwProcessId);

        [DllImport("kernel32.dll")]
        public static extern int FreeConsole();
    }
}
