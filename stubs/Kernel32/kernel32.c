/* Stand-in for the Windows high-resolution counter of Kernel32.dll, which 010's Timer imports:
   the monotonic clock in nanoseconds. Built as libKernel32.so, where Mono looks for Kernel32.dll. */
#include <time.h>

int QueryPerformanceFrequency(long long *frequency)
{
	*frequency = 1000000000LL;
	return 1;
}

int QueryPerformanceCounter(long long *count)
{
	struct timespec now;
	if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
		return 0;
	*count = (long long)now.tv_sec * 1000000000LL + now.tv_nsec;
	return 1;
}
