/*
 * Measures elapsed wall time in seconds with the Windows high-resolution performance counter
 * through P/Invoke into Kernel32.
 */
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Torratro.Revit.IndigoExporter
{
    class Timer
    {
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        private long startTime, freq;

        public Timer()
        {
            startTime = 0;
            // Without a counter frequency, elapsed cannot be computed, so construction fails with
            // Win32Exception carrying the last Win32 error.
            if (QueryPerformanceFrequency(out freq) == false)
            {
                // high-performance counter not supported
                throw new Win32Exception();
            }
            // Timing starts at construction; calling start again resets the origin.
            start();
        }

        public void start()
        {
            QueryPerformanceCounter(out startTime);
        }

        public double elapsed()
        {
            long endTime;
            QueryPerformanceCounter(out endTime);
            // Counts divided by counts per second give seconds: a difference of 25,000,000 at
            // frequency 10,000,000 returns 2.5.
            return (double)(endTime - startTime) / freq;
        }
    }
}
