/*
 * Reports the bitness of the running process as pointer size times eight: 4 bytes gives 32, 8
 * gives 64.
 */
using System;

namespace Torratro.Revit.IndigoExporter.Utils
{
    class SystemUtils
    {
        internal static int GetSystemBitness()
        {
            return IntPtr.Size * 8;
        }
    }
}
