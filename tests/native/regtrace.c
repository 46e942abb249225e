/* Test data: a package whose DllRegisterServer and DllUnregisterServer each append their name to
   the file that the REGTRACE environment variable names. */
#include <stdio.h>
#include <stdlib.h>

static int trace(const char *entryPoint)
{
    const char *name = getenv("REGTRACE");
    FILE *file = name ? fopen(name, "a") : NULL;

    if (file) {
        fprintf(file, "%s\n", entryPoint);
        fclose(file);
    }
    return 0;
}

int DllRegisterServer(void) { return trace("DllRegisterServer"); }

int DllUnregisterServer(void) { return trace("DllUnregisterServer"); }
