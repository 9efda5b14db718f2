/* Stand-in for the functions of user32.dll and shell32.dll that UIHelper imports, built off Windows.
   There is no Windows desktop here: no window is raised. */
#include <stdint.h>
#include <stdlib.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

typedef struct
{
    uint32_t cbSize;
    uint32_t dwTime;
} LASTINPUTINFO;

int SetForegroundWindow(void *hWnd)
{
    return 1;
}

void SwitchToThisWindow(void *hWnd, int fAltTab)
{
}

/* The last input is the access time of the terminal on standard input, on the CLOCK_MONOTONIC
   millisecond clock; 0 (no input since start-up) when standard input is no terminal. */
int GetLastInputInfo(LASTINPUTINFO *plii)
{
    struct stat st;
    struct timespec now, tick;
    plii->dwTime = 0;
    if (isatty(0) && fstat(0, &st) == 0)
    {
        clock_gettime(CLOCK_REALTIME, &now);
        clock_gettime(CLOCK_MONOTONIC, &tick);
        int64_t idle = (now.tv_sec - st.st_atim.tv_sec) * 1000 + (now.tv_nsec - st.st_atim.tv_nsec) / 1000000;
        plii->dwTime = (uint32_t)(tick.tv_sec * 1000 + tick.tv_nsec / 1000000 - idle);
    }
    return 1;
}

/* QUNS_ACCEPTS_NOTIFICATIONS (5) with a display, QUNS_NOT_PRESENT (1) without; S_OK. */
int32_t SHQueryUserNotificationState(int32_t *pquns)
{
    *pquns = getenv("DISPLAY") || getenv("WAYLAND_DISPLAY") ? 5 : 1;
    return 0;
}
