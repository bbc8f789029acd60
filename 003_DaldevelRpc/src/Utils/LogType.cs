/*
 * Log categories as single bits, so they can be combined and tested together.
 */
using System;

namespace Daldevel.Rpc.Utils
{
    [Flags]
    public enum LogType
    {
        None = 0,
        Message = 1 << 0,
        Debug = 1 << 1,
        Trace = 1 << 2,
        Warning = 1 << 3,
        Exception = 1 << 4,
        Error = 1 << 5,
        Fatal = 1 << 6,
        /// <summary>
        /// Sets all seven category bits, so the value is 127.
        /// </summary>
        All = Message | Debug | Trace | Warning | Exception | Error | Fatal
    }
}
