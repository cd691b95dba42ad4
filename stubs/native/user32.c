/* Stand-in for the Windows user32.dll calls the game makes: a desktop that keeps what it is told. */
#include <string.h>
#include <stdio.h>

#define SPI_SETDESKWALLPAPER 0x0014
#define SPI_GETDESKWALLPAPER 0x0073

static void *s_cursor = 0;
static int s_showCommand = 1;
static char s_wallpaper[4096] = "";
static long s_nextCursor = 0x1000;

void *LoadCursorFromFile(const char *fileName)
{
    FILE *f = fopen(fileName, "rb");
    if (!f)
        return 0;
    fclose(f);
    return (void *)(s_nextCursor++);
}

void *SetCursor(void *cursor)
{
    void *previous = s_cursor;
    s_cursor = cursor;
    return previous;
}

void *GetCursor(void)
{
    return s_cursor;
}

void *GetForegroundWindow(void)
{
    return (void *)1;
}

int ShowWindow(void *window, int command)
{
    int wasVisible = s_showCommand != 0;
    s_showCommand = command;
    return wasVisible;
}

int SystemParametersInfo(unsigned action, unsigned param, char *value, unsigned winIni)
{
    if (action == SPI_SETDESKWALLPAPER && value)
    {
        strncpy(s_wallpaper, value, sizeof(s_wallpaper) - 1);
        return 1;
    }
    if (action == SPI_GETDESKWALLPAPER && value)
    {
        strncpy(value, s_wallpaper, param);
        return 1;
    }
    return 0;
}
