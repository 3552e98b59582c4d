/*
 * Stand-in for the Windows shell library (shell32.dll) on Linux: the few shell calls the
 * diagnostic tool makes. Known folders come from environment variables, the administrator
 * check asks whether the process runs as root, and the network folder picker offers this
 * machine alone.
 */
#define _POSIX_C_SOURCE 200809L
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define S_OK 0
#define E_FAIL ((int)0x80004005u)
#define MAX_PATH 260
#define CSIDL_LOCAL_APPDATA 0x1C
#define CSIDL_COMMON_APPDATA 0x23
#define CSIDL_PROGRAM_FILES_COMMON 0x2B
#define CSIDL_NETWORK 0x12

/* Matches the managed ManagedBROWSEINFO class (sequential, Pack=8, 64-bit). */
typedef struct {
    void *hwndOwner;
    void *pidlRoot;
    char *pszDisplayName;
    const char *lpszTitle;
    int ulFlags;
    void *lpfn;
    void *lParam;
    int iImage;
} BROWSEINFOA;

/* The item lists handed out: only their being non-NULL matters to the caller. */
static char network_pidl;
static char computer_pidl;

int SHGetFolderPath(void *hwnd, int csidl, void *token, unsigned flags, char *path)
{
    const char *name = NULL;
    const char *value;

    (void)hwnd;
    (void)token;
    (void)flags;
    if (path == NULL)
        return E_FAIL;
    switch (csidl) {
    case CSIDL_COMMON_APPDATA: name = "ProgramData"; break;
    case CSIDL_LOCAL_APPDATA: name = "LOCALAPPDATA"; break;
    case CSIDL_PROGRAM_FILES_COMMON: name = "CommonProgramFiles"; break;
    }
    value = name ? getenv(name) : NULL;
    if (value == NULL || value[0] == '\0' || strlen(value) >= MAX_PATH) {
        path[0] = '\0';
        return E_FAIL;
    }
    strcpy(path, value);
    return S_OK;
}

int IsUserAnAdmin(void)
{
    return geteuid() == 0;
}

unsigned SHGetSpecialFolderLocation(void *hwnd, int csidl, void **ppidl)
{
    (void)hwnd;
    if (ppidl == NULL)
        return (unsigned)E_FAIL;
    if (csidl != CSIDL_NETWORK) {
        *ppidl = NULL;
        return (unsigned)E_FAIL;
    }
    *ppidl = &network_pidl;
    return S_OK;
}

/*
 * The network picker: this machine is the only computer listed, and it is the one chosen.
 * The display name is a new malloc'ed string; the caller's marshaller copies it back and
 * frees it.
 */
void *SHBrowseForFolder(BROWSEINFOA *bi)
{
    char host[256];
    char *name;

    if (bi == NULL || gethostname(host, sizeof host) != 0)
        return NULL;
    host[sizeof host - 1] = '\0';
    name = malloc(strlen(host) + 1);
    if (name == NULL)
        return NULL;
    strcpy(name, host);
    bi->pszDisplayName = name;
    return &computer_pidl;
}
