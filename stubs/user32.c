/* Stand-in for Windows' user32.dll under Mono (loaded as libuser32.so): the calls Obnolin makes.
 * SystemParametersInfo(SPI_SETDESKWALLPAPER) records the wallpaper in $HOME/desktop-wallpaper.txt
 * (empty when cleared), so a run shows what the desktop would show. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SPI_SETDESKWALLPAPER 20

int RegisterHotKey(void *hWnd, int id, int fsModifiers, int vk)
{
    return 1;
}

int SystemParametersInfo(int uAction, int uParam, const char *pvParam, int fWinIni)
{
    char record[4096];
    FILE *f;
    if (uAction != SPI_SETDESKWALLPAPER)
        return 0;
    if (pvParam == NULL)
        pvParam = "";
    /* like Windows, refuse a path that names no readable file */
    if (*pvParam != '\0') {
        if ((f = fopen(pvParam, "rb")) == NULL)
            return 0;
        fclose(f);
    }
    snprintf(record, sizeof record, "%s/desktop-wallpaper.txt", getenv("HOME") ? getenv("HOME") : ".");
    if ((f = fopen(record, "w")) == NULL)
        return 0;
    fprintf(f, "%s\n", pvParam);
    fclose(f);
    return 1;
}
