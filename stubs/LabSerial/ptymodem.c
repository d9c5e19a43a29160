/* Part of the lab-equipment stand-in (see Program.cs). Mono's SerialPort.Open sets DTR/RTS with
 * the modem-control ioctls (TIOCMGET/TIOCMSET); Linux pseudo-terminals refuse them with ENOTTY,
 * which Mono 6.8 does not expect, so opening the stand-in's port would fail. Preloaded into the
 * program that opens the port (LD_PRELOAD), this lets those ioctls succeed on a pseudo-terminal,
 * with all modem lines reported high; every other ioctl goes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
        return 0;
    }
    return result;
}
