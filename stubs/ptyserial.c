/* Stand-in helper, not part of the program: an LD_PRELOAD library that lets Mono's SerialPort
 * open a pseudo-terminal, such as the one of the reader stand-in (stubs/reader.py). Mono sets
 * DTR and RTS with the modem-line ioctls TIOCMGET and TIOCMSET, which a pty refuses with
 * ENOTTY; those refusals are answered with success. Every other call passes through unchanged.
 * A real serial port does not need it.
 * Build: gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
