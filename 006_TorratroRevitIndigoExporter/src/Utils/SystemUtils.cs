/*
 * Reports the process bitness from pointer size: 8-byte pointers give 64.
 */
using System;

using System.Runtime.InteropServices; // DllImport
using System.Management; // System diagnostics for counters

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
