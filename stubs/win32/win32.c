/* Stand-in for the Windows DLLs the code P/Invokes (user32, shell32, wininet, kernel32); built into lib<name>.so for Mono.
   SendMessage reaches the windows of the calling program only: a handle of another process (the login
   client, the main window from the IE toolbar) gets 0 and nothing. */
#include <fcntl.h>
#include <spawn.h>
#include <stdint.h>
#include <unistd.h>

/* Mono marshals strings as UTF-8 and binds the A entry points. There are no Win32 windows here:
   the other window calls succeed and do nothing. */

int ShowWindow(void *hWnd, int nCmdShow) { return 1; }

int SetForegroundWindow(void *hWnd) { return 1; }

/* Mono embedding API, resolved in the running runtime. */
void *mono_assembly_name_new(const char *name);
void *mono_assembly_loaded(void *aname);
void *mono_assembly_get_image(void *assembly);
void *mono_class_from_name(void *image, const char *ns, const char *name);
void *mono_class_get_method_from_name(void *klass, const char *name, int param_count);
void *mono_runtime_invoke(void *method, void *obj, void **params, void **exc);
void *mono_object_unbox(void *obj);

/* Mono's windows are not Win32 windows: the message goes to Mono's own XplatUI.SendMessage, which
   delivers it to a window of this process and answers 0 for any other handle. */
intptr_t SendMessageA(int hWnd, int msg, int wParam, void *lParam)
{
    static void *send;
    if (!send)
    {
        void *assembly = mono_assembly_loaded(mono_assembly_name_new("System.Windows.Forms"));
        if (!assembly)
            return 0;
        void *xplat = mono_class_from_name(mono_assembly_get_image(assembly), "System.Windows.Forms", "XplatUI");
        send = mono_class_get_method_from_name(xplat, "SendMessage", 4);
        if (!send)
            return 0;
    }
    intptr_t handle = (intptr_t)(unsigned int)hWnd, w = wParam, l = (intptr_t)lParam;
    int message = msg;
    void *args[] = { &handle, &message, &w, &l };
    void *result = mono_runtime_invoke(send, 0, args, 0);
    return result ? *(intptr_t *)mono_object_unbox(result) : 0;
}

/* No window exists to be found. */
void *FindWindowA(const char *lpClassName, const char *lpWindowName) { return 0; }

/* Starts the program, found on PATH, with the parameters as its command line. Values above 32 mean
   success; 2 is ERROR_FILE_NOT_FOUND. */
extern char **environ;
void *ShellExecuteA(void *hwnd, const char *op, const char *file, const char *params, const char *dir, int show)
{
    pid_t pid;
    char *argv[] = { (char *)file, params && *params ? (char *)params : 0, 0 };
    return posix_spawnp(&pid, file, 0, 0, argv, environ) == 0 ? (void *)42 : (void *)2;
}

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
