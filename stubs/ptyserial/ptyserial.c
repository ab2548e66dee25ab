/*
 * Stand-in that lets a pseudo-terminal act as the front panel's serial line in tests.
 * Mono 6.8's SerialPort sets the DTR/RTS modem lines when it opens a port
 * (ioctl TIOCMGET/TIOCMSET), and a pseudo-terminal has no modem lines, so the open fails with
 * ENOTTY. Preloaded (LD_PRELOAD) into the test process, this library answers those modem-line
 * requests on such a device as done (no lines set); every other ioctl goes to libc unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = 0;
    va_list ap;
    void *arg;
    int ret;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        return 0;
    }
    return ret;
}
