/* Stand-in for CoreDll, the phone's OS library: only the calls the parts make.
 * MessageBox prints its caption and text and answers OK; CreateProcess starts the image (its
 * backslashes made slashes) and fails for a missing file; WaitForSingleObject waits for that
 * process; GetLastError tells why the last call failed. */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <sys/wait.h>
#include <unistd.h>

#define ERROR_FILE_NOT_FOUND 2
#define WAIT_FAILED 0xFFFFFFFF

typedef struct {
    intptr_t hProcess;
    intptr_t hThread;
    int ProcessId;
    int ThreadId;
} ProcessInfo;

static int last_error;

/* Prints a UTF-16 string (as Mono hands LPWStr over) in UTF-8. */
static void print_utf16(const uint16_t *text)
{
    for (; text && *text; text++) {
        unsigned c = *text;
        if (c >= 0xD800 && c < 0xDC00 && text[1] >= 0xDC00 && text[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (*++text - 0xDC00);
        }
        if (c < 0x80) {
            putchar(c);
        } else if (c < 0x800) {
            putchar(0xC0 | c >> 6);
            putchar(0x80 | (c & 0x3F));
        } else if (c < 0x10000) {
            putchar(0xE0 | c >> 12);
            putchar(0x80 | ((c >> 6) & 0x3F));
            putchar(0x80 | (c & 0x3F));
        } else {
            putchar(0xF0 | c >> 18);
            putchar(0x80 | ((c >> 12) & 0x3F));
            putchar(0x80 | ((c >> 6) & 0x3F));
            putchar(0x80 | (c & 0x3F));
        }
    }
}

int MessageBox(int hWnd, const uint16_t *text, const uint16_t *caption, int type)
{
    print_utf16(caption);
    printf(": ");
    print_utf16(text);
    printf(" -> OK\n");
    fflush(stdout);
    return 1;
}

int CreateProcess(const char *imageName, const char *cmdLine, void *processAttributes,
                  void *threadAttributes, int inheritHandles, int creationFlags,
                  void *environment, void *currentDir, void *startupInfo, ProcessInfo *pi)
{
    char image[4096];
    char *p;
    pid_t pid;

    snprintf(image, sizeof image, "%s", imageName);
    for (p = image; *p; p++) {
        if (*p == '\\') {
            *p = '/';
        }
    }
    if (access(image, X_OK) != 0) {
        last_error = ERROR_FILE_NOT_FOUND;
        return 0;
    }
    pid = fork();
    if (pid == 0) {
        if (cmdLine && *cmdLine) {
            execl(image, image, cmdLine, (char *)NULL);
        } else {
            execl(image, image, (char *)NULL);
        }
        _exit(127);
    }
    if (pid < 0) {
        last_error = errno;
        return 0;
    }
    pi->hProcess = pid;
    pi->hThread = 0;
    pi->ProcessId = pid;
    pi->ThreadId = 0;
    return 1;
}

unsigned WaitForSingleObject(intptr_t handle, int wait)
{
    int status;

    if (handle <= 0 || waitpid((pid_t)handle, &status, 0) < 0) {
        return WAIT_FAILED;
    }
    return 0;
}

int GetLastError(void)
{
    return last_error;
}
