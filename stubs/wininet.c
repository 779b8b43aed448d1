/* Stand-in for Windows' wininet.dll under Mono (loaded as libwininet.so). This machine reaches
 * the web only through a proxy: connected (INTERNET_CONNECTION_PROXY) when http_proxy names one,
 * else not connected. */
#include <stdlib.h>

#define INTERNET_CONNECTION_PROXY 0x04

int InternetGetConnectedState(int *lpdwFlags, int dwReserved)
{
    const char *proxy = getenv("http_proxy");
    int connected = proxy != NULL && *proxy != '\0';
    if (lpdwFlags != NULL)
        *lpdwFlags = connected ? INTERNET_CONNECTION_PROXY : 0;
    return connected;
}
