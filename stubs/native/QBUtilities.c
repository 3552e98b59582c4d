/*
 * Stand-in for the host program's utility library on Linux: its two readers
 * of INI settings files, with the behaviour of the Windows profile functions. The file holds
 * [section] lines and key=value lines; lines starting with ';' are comments; names and values
 * are trimmed of surrounding whitespace; sections and keys match regardless of case. Windows
 * paths (with backslashes) are turned into Linux paths before the file is opened. The caller's
 * source file and line arguments are debug information and are not used.
 */
#define _POSIX_C_SOURCE 200809L
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Trims whitespace on both ends in place and returns the start. */
static char *trim(char *s)
{
    char *end;

    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        end--;
    *end = '\0';
    return s;
}

/*
 * Looks up app/key in the INI file. Returns a malloc'ed copy of the value, or NULL when the
 * file, section or key is missing.
 */
static char *find_value(const char *app, const char *key, const char *file)
{
    char *path, *p, *line = NULL, *result = NULL;
    size_t cap = 0;
    int in_section = 0;
    FILE *f;

    if (app == NULL || key == NULL || file == NULL)
        return NULL;
    path = strdup(file);
    if (path == NULL)
        return NULL;
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';
    f = fopen(path, "r");
    free(path);
    if (f == NULL)
        return NULL;

    while (result == NULL && getline(&line, &cap, f) != -1) {
        char *s = trim(line);
        char *eq;

        if (*s == '\0' || *s == ';')
            continue;
        if (*s == '[') {
            char *close = strchr(s, ']');
            if (close != NULL) {
                *close = '\0';
                in_section = strcasecmp(trim(s + 1), app) == 0;
            }
            continue;
        }
        if (!in_section || (eq = strchr(s, '=')) == NULL)
            continue;
        *eq = '\0';
        if (strcasecmp(trim(s), key) == 0)
            result = strdup(trim(eq + 1));
    }
    free(line);
    fclose(f);
    return result;
}

unsigned int _UtilGetPrivateProfileString(const char *app, const char *key, const char *def,
                                          char *ret, unsigned int size, const char *file,
                                          const char *srcFile, int line)
{
    char *value = find_value(app, key, file);
    const char *src = value != NULL ? value : (def != NULL ? def : "");
    size_t len = strlen(src);

    (void)srcFile;
    (void)line;
    if (ret == NULL || size == 0) {
        free(value);
        return 0;
    }
    if (len > size - 1)
        len = size - 1;
    memcpy(ret, src, len);
    ret[len] = '\0';
    free(value);
    return (unsigned int)len;
}

unsigned int _UtilGetPrivateProfileInt(const char *app, const char *key, int def,
                                       const char *file, const char *srcFile, int line)
{
    char *value = find_value(app, key, file);
    const char *s;
    int negative = 0;
    unsigned int n = 0;

    (void)srcFile;
    (void)line;
    if (value == NULL || value[0] == '\0') {
        free(value);
        return (unsigned int)def;
    }
    /* The value's leading decimal number; 0 when it does not start with one. */
    s = value;
    if (*s == '-' || *s == '+')
        negative = *s++ == '-';
    while (isdigit((unsigned char)*s))
        n = n * 10 + (unsigned int)(*s++ - '0');
    free(value);
    return negative ? 0u - n : n;
}
