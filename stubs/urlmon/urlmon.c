/*
 * Stand-in for the Windows urlmon.dll on the paths that valdaNia.Core's macro playback takes with
 * the stand-in browser. It is not a rebuilt URL moniker library: there is no browser cache here,
 * so a page is "in the cache" only when it is a local file (file: URL), whose path is then its
 * cache file; anything else fails as a download that could not be done. Mono loads it as
 * liburlmon.so for DllImport("urlmon.dll").
 */
#include <stdint.h>

#define E_OUTOFMEMORY ((int)0x8007000E)
#define INET_E_DOWNLOAD_FAILURE ((int)0x800C0008)

/* Puts the cache file of url in fileName (cch characters, UTF-16, as the W function takes). */
int URLDownloadToCacheFileW(void *caller, const uint16_t *url, uint16_t *fileName, uint32_t cch, uint32_t reserved, void *callback)
{
    static const char prefix[] = "file://";
    uint32_t i, n;
    for (i = 0; prefix[i]; i++)
        if (url == 0 || (url[i] | 0x20) != (uint16_t)prefix[i])
            return INET_E_DOWNLOAD_FAILURE;
    for (n = 0; url[i + n]; n++)
        ;
    if (n + 1 > cch)
        return E_OUTOFMEMORY;
    for (n = 0; url[i + n]; n++)
        fileName[n] = url[i + n];
    fileName[n] = 0;
    return 0;
}
