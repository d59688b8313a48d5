/* Stand-in for the Windows DLLs the code P/Invokes (user32, shell32, wininet, kernel32); built into lib<name>.so for Mono. */
#include <fcntl.h>
#include <stdint.h>
#include <unistd.h>

/* Mono marshals strings as UTF-8 and binds the A entry points. There are no Win32 windows here:
   window calls succeed and deliver nothing. */

int ShowWindow(void *hWnd, int nCmdShow) { return 1; }

int SetForegroundWindow(void *hWnd) { return 1; }

/* The result of SendMessage is the receiver's answer; no window receives it, so 0. */
intptr_t SendMessageA(int hWnd, int msg, int wParam, void *lParam) { return 0; }

/* No window exists to be found. */
void *FindWindowA(const char *lpClassName, const char *lpWindowName) { return 0; }

/* Values above 32 mean success. */
void *ShellExecuteA(void *hwnd, const char *op, const char *file, const char *params, const char *dir, int show) { return (void *)42; }

/* COOKIE_STATE_ACCEPT; the IE cookie store is not there. */
unsigned int InternetSetCookieExA(const char *url, const char *name, const char *data, unsigned int flags, int reserved) { return 1; }
int InternetSetCookieA(const char *url, const char *name, const char *data) { return 1; }

/* _lopen opens the file for real; -1 (HFILE_ERROR) when it cannot. The low bits are OF_READ 0, OF_WRITE 1, OF_READWRITE 2. */
intptr_t _lopen(const char *lpPathName, int iReadWrite)
{
    int flags;
    switch (iReadWrite & 3)
    {
    case 1:
        flags = O_WRONLY;
        break;
    case 2:
        flags = O_RDWR;
        break;
    default:
        flags = O_RDONLY;
        break;
    }
    return open(lpPathName, flags);
}

int CloseHandle(intptr_t hObject)
{
    return close((int)hObject) == 0;
}
