/*
 * Exposes the running operating system's version through one static property that is read afresh
 * each time.
 */
using System;

namespace Client
{
    public static class SystemHelper
    {
        public static System.OperatingSystem OSVersion => System.Environment.OSVersion;
    }
}
