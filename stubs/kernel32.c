/*
 * Linux stand-in for Windows' kernel32: only the entries that DllWrapper calls,
 * doing the real work over dlopen, dlsym and dlclose. The test project builds it
 * as kernel32.dll, with Kernel32.dll a link to it, beside the test assembly.
 */
#include <dlfcn.h>
#include <stdint.h>

#define ERROR_MOD_NOT_FOUND 126
#define ERROR_PROC_NOT_FOUND 127

static uint32_t lastError;

void *LoadLibraryEx(const char *fileName, void *reserved, uint32_t flags)
{
    void *handle = dlopen(fileName, RTLD_NOW);
    if (!handle)
        lastError = ERROR_MOD_NOT_FOUND;
    return handle;
}

void *GetProcAddress(void *handle, const char *name)
{
    void *address = dlsym(handle, name);
    if (!address)
        lastError = ERROR_PROC_NOT_FOUND;
    return address;
}

int FreeLibrary(void *handle)
{
    return dlclose(handle) == 0;
}

uint32_t GetLastError(void)
{
    return lastError;
}
