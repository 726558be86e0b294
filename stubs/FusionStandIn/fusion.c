/* Stands in for fusion.dll, the Windows global assembly cache API (CreateAssemblyCache and the
 * IAssemblyCache object's UninstallAssembly and QueryAssemblyInfo), which Mono lacks. Mono finds
 * this library as libfusion.so beside the assemblies that call "fusion.dll" and calls the object
 * through its [ComImport] interface. The cache's contents are GlobalAssemblyCache.txt beside this
 * library: one assembly a line, "simple name<TAB>path of the assembly in the cache". */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef uint16_t WCHAR;
typedef int HRESULT;
#define S_OK 0
#define E_POINTER ((HRESULT)0x80004003)
#define HRESULT_FILE_NOT_FOUND ((HRESULT)0x80070002)
#define HRESULT_INSUFFICIENT_BUFFER ((HRESULT)0x8007007A)
#define DISPOSITION_UNINSTALLED 1
#define DISPOSITION_ALREADY_UNINSTALLED 3

typedef struct {
    int cbAssemblyInfo;
    int assemblyFlags;
    long long assemblySizeInKB;
    WCHAR *currentAssemblyPath;
    int cchBuf;
} ASSEMBLY_INFO;

typedef struct AssemblyCache AssemblyCache;
typedef struct {
    HRESULT (*QueryInterface)(AssemblyCache *self, const void *iid, void **object);
    unsigned (*AddRef)(AssemblyCache *self);
    unsigned (*Release)(AssemblyCache *self);
    HRESULT (*UninstallAssembly)(AssemblyCache *self, int flags, const WCHAR *name, void *reference, int *disposition);
    HRESULT (*QueryAssemblyInfo)(AssemblyCache *self, int flags, const WCHAR *name, ASSEMBLY_INFO *info);
} AssemblyCacheVtbl;
struct AssemblyCache { const AssemblyCacheVtbl *vtbl; };

/* The list file beside this library. */
static void list_file(char *path, size_t size)
{
    Dl_info info;
    const char *slash;
    path[0] = 0;
    if (dladdr((void *)list_file, &info) && info.dli_fname && (slash = strrchr(info.dli_fname, '/')) != NULL)
        snprintf(path, size, "%.*s/GlobalAssemblyCache.txt", (int)(slash - info.dli_fname), info.dli_fname);
    else
        snprintf(path, size, "GlobalAssemblyCache.txt");
}

/* The simple name of a display name ("Name, Version=...") as ASCII. */
static void simple_name(const WCHAR *name, char *out, size_t size)
{
    size_t i = 0;
    for (; name && name[i] && name[i] != ',' && i < size - 1; i++)
        out[i] = (char)name[i];
    while (i > 0 && out[i - 1] == ' ')
        i--;
    out[i] = 0;
}

/* Finds the entry for name; copies its path when path is not NULL. Returns 1 when found. */
static int find_entry(const char *name, char *path, size_t size)
{
    char file[4096], line[4096];
    FILE *f;
    int found = 0;
    list_file(file, sizeof file);
    if ((f = fopen(file, "r")) == NULL)
        return 0;
    while (!found && fgets(line, sizeof line, f)) {
        char *tab = strchr(line, '\t');
        if (tab == NULL)
            continue;
        *tab = 0;
        if (strcasecmp(line, name) == 0) {
            found = 1;
            if (path) {
                tab[strcspn(tab + 1, "\r\n") + 1] = 0;
                snprintf(path, size, "%s", tab + 1);
            }
        }
    }
    fclose(f);
    return found;
}

static HRESULT QueryInterface(AssemblyCache *self, const void *iid, void **object)
{
    if (object == NULL)
        return E_POINTER;
    *object = self;
    return S_OK;
}

static unsigned AddRef(AssemblyCache *self) { return 1; }
static unsigned Release(AssemblyCache *self) { return 1; }

/* Removes the assembly's line from the list. */
static HRESULT UninstallAssembly(AssemblyCache *self, int flags, const WCHAR *name, void *reference, int *disposition)
{
    char simple[1024], file[4096], temp[4200], line[4096];
    FILE *in, *out;
    simple_name(name, simple, sizeof simple);
    if (!find_entry(simple, NULL, 0)) {
        if (disposition)
            *disposition = DISPOSITION_ALREADY_UNINSTALLED;
        return S_OK;
    }
    list_file(file, sizeof file);
    snprintf(temp, sizeof temp, "%s.tmp", file);
    if ((in = fopen(file, "r")) == NULL || (out = fopen(temp, "w")) == NULL) {
        if (in)
            fclose(in);
        return HRESULT_FILE_NOT_FOUND;
    }
    while (fgets(line, sizeof line, in)) {
        size_t n = strcspn(line, "\t");
        if (!(line[n] == '\t' && strlen(simple) == n && strncasecmp(line, simple, n) == 0))
            fputs(line, out);
    }
    fclose(in);
    fclose(out);
    rename(temp, file);
    if (disposition)
        *disposition = DISPOSITION_UNINSTALLED;
    return S_OK;
}

/* The assembly's path in the cache; ERROR_FILE_NOT_FOUND when it is not installed. */
static HRESULT QueryAssemblyInfo(AssemblyCache *self, int flags, const WCHAR *name, ASSEMBLY_INFO *info)
{
    char simple[1024], path[4096];
    size_t i, length;
    simple_name(name, simple, sizeof simple);
    if (!find_entry(simple, path, sizeof path))
        return HRESULT_FILE_NOT_FOUND;
    if (info == NULL)
        return S_OK;
    length = strlen(path);
    if (info->currentAssemblyPath == NULL || (size_t)info->cchBuf <= length) {
        info->cchBuf = (int)length + 1;
        return HRESULT_INSUFFICIENT_BUFFER;
    }
    for (i = 0; i <= length; i++)
        info->currentAssemblyPath[i] = (WCHAR)(unsigned char)path[i];
    return S_OK;
}

static const AssemblyCacheVtbl vtbl = { QueryInterface, AddRef, Release, UninstallAssembly, QueryAssemblyInfo };
static AssemblyCache cache = { &vtbl };

HRESULT CreateAssemblyCache(AssemblyCache **cacheOut, int reserved)
{
    if (cacheOut == NULL)
        return E_POINTER;
    *cacheOut = &cache;
    return S_OK;
}
