/* Stand-in for the three Kernel32.dll calls that RegSvr makes: LoadLibrary, GetProcAddress and
   FreeLibrary, over dlopen, dlsym and dlclose. A Windows path's backslashes become slashes.
   RegSvr reaches it through the dllmap in the program's .config. */
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

void *LoadLibrary(const char *path)
{
    char *unixPath = strdup(path), *c;
    void *library;

    for (c = unixPath; *c; c++)
        if (*c == '\\')
            *c = '/';
    library = dlopen(unixPath, RTLD_NOW | RTLD_LOCAL);
    free(unixPath);
    return library;
}

void *GetProcAddress(void *library, const char *name)
{
    return dlsym(library, name);
}

int FreeLibrary(void *library)
{
    return dlclose(library) == 0;
}
