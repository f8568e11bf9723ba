/*
 * Reports the bitness of the running process from pointer size: IntPtr.Size is 8 in a 64-bit
 * process, giving 64, and 4 in a 32-bit one, giving 32.
 */
using System;
namespace Torratro.Revit.IndigoExporter.Utils
{
    /// <summary>
    /// Utility class to provide some information about platform architecture and operating system
    /// </summary>
    class SystemUtils
    {
        /// <summary>
        /// Gets the system bitness (32 or 64).
        /// </summary>
        /// <returns></returns>
        internal static int GetSystemBitness()
        {
            return IntPtr.Size * 8;
        }
    }
}
