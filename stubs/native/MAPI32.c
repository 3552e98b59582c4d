/*
 * Stand-in for the mail client's Simple MAPI library (MAPI32.dll) on Linux. Instead of showing
 * a mail dialog it appends the message it is handed to the outbox file
 * $STANDIN_HOME/outbox.txt: each recipient's name and address, the subject, the body and each
 * attached file's path, followed by a separator line. Attachment paths in Windows form (with
 * backslashes) are turned into Linux paths; a missing attachment fails the whole send.
 */
#define _POSIX_C_SOURCE 200809L
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define SEPARATOR "----------------------------------------"

typedef struct {
    uint32_t ulReserved;
    uint32_t ulRecipClass;
    char *lpszName;
    char *lpszAddress;
    uint32_t ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct {
    uint32_t ulReserved;
    uint32_t flFlags;
    uint32_t nPosition;
    char *lpszPathName;
    char *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct {
    uint32_t ulReserved;
    char *lpszSubject;
    char *lpszNoteText;
    char *lpszMessageType;
    char *lpszDateReceived;
    char *lpszConversationID;
    uint32_t flFlags;
    void *lpOriginator;
    uint32_t nRecipCount;
    MapiRecipDesc *lpRecips;
    uint32_t nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

/* A malloc'ed copy of a Windows-style path with every '\\' turned into '/'. */
static char *unix_path(const char *path)
{
    char *copy, *p;

    if ((copy = strdup(path)) == NULL)
        return NULL;
    for (p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

static const char *text(const char *s)
{
    return s != NULL ? s : "";
}

unsigned int MAPISendMail(void *session, void *uiParam, MapiMessage *message, unsigned int flags,
                          unsigned int reserved)
{
    const char *home = getenv("STANDIN_HOME");
    char **paths;
    char *outbox;
    uint32_t i, files;
    unsigned int result = SUCCESS_SUCCESS;
    FILE *f;

    (void)session;
    (void)uiParam;
    (void)flags;
    (void)reserved;
    if (message == NULL || home == NULL || home[0] == '\0')
        return MAPI_E_FAILURE;
    files = message->lpFiles != NULL ? message->nFileCount : 0;

    /* Every attachment must exist before anything is written. */
    paths = calloc(files + 1, sizeof *paths);
    if (paths == NULL)
        return MAPI_E_FAILURE;
    for (i = 0; i < files && result == SUCCESS_SUCCESS; i++) {
        const char *name = message->lpFiles[i].lpszPathName;
        if (name == NULL || (paths[i] = unix_path(name)) == NULL)
            result = name == NULL ? MAPI_E_ATTACHMENT_NOT_FOUND : MAPI_E_FAILURE;
        else if (access(paths[i], F_OK) != 0)
            result = MAPI_E_ATTACHMENT_NOT_FOUND;
    }

    if (result == SUCCESS_SUCCESS) {
        outbox = malloc(strlen(home) + sizeof "/outbox.txt");
        f = NULL;
        if (outbox != NULL) {
            sprintf(outbox, "%s/outbox.txt", home);
            f = fopen(outbox, "a");
            free(outbox);
        }
        if (f == NULL) {
            result = MAPI_E_FAILURE;
        } else {
            if (message->lpRecips != NULL)
                for (i = 0; i < message->nRecipCount; i++)
                    fprintf(f, "To: %s <%s>\n", text(message->lpRecips[i].lpszName),
                            text(message->lpRecips[i].lpszAddress));
            fprintf(f, "Subject: %s\n", text(message->lpszSubject));
            for (i = 0; i < files; i++)
                fprintf(f, "Attachment: %s\n", paths[i]);
            fprintf(f, "Body:\n%s\n%s\n", text(message->lpszNoteText), SEPARATOR);
            if (ferror(f))
                result = MAPI_E_FAILURE;
            if (fclose(f) != 0)
                result = MAPI_E_FAILURE;
        }
    }

    for (i = 0; i < files; i++)
        free(paths[i]);
    free(paths);
    return result;
}
