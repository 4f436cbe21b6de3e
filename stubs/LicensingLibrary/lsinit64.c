/* Stand-in for the native licensing init library (lsinit64.dll) that RMSDKInit calls through
   DllImport; Mono loads it as liblsinit64.so from the calling assembly's folder. It records each
   initialisation as a line in a file: LSINIT_RECORD_FILE, or ~/.lsinit64-records when unset.
   The return values are ConstantInit's codes. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERR_KEY_INFO_SUCCESS 0u
#define ERR_INVALID_INPUT 1u
#define ERR_INIT_INFO_EXISTS 8u
#define ERR_INIT_SET_VALUE_FAIL 256u

static unsigned int record(const char *entry)
{
    char path[4096], line[2048];
    const char *file = getenv("LSINIT_RECORD_FILE");
    if (file && *file)
        snprintf(path, sizeof path, "%s", file);
    else
        snprintf(path, sizeof path, "%s/.lsinit64-records", getenv("HOME") ? getenv("HOME") : ".");

    FILE *f = fopen(path, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            line[strcspn(line, "\n")] = '\0';
            if (strcmp(line, entry) == 0) {
                fclose(f);
                return ERR_INIT_INFO_EXISTS;
            }
        }
        fclose(f);
    }
    f = fopen(path, "a");
    if (!f)
        return ERR_INIT_SET_VALUE_FAIL;
    int written = fprintf(f, "%s\n", entry);
    return (fclose(f) == 0 && written > 0) ? ERR_KEY_INFO_SUCCESS : ERR_INIT_SET_VALUE_FAIL;
}

unsigned int sntlInitStandaloneSystem(const char *guid, const char *featureName, const char *featureVersion)
{
    char entry[2048];
    if (!guid || !*guid || !featureName || !*featureName || !featureVersion || !*featureVersion)
        return ERR_INVALID_INPUT;
    if (snprintf(entry, sizeof entry, "standalone %s %s %s", guid, featureName, featureVersion) >= (int)sizeof entry)
        return ERR_INVALID_INPUT;
    return record(entry);
}

unsigned int sntlInitNetworkSystem(void)
{
    return record("network");
}
