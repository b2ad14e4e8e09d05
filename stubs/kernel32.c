/*
 * Stand-in for the two Windows kernel32 profile (INI file) functions that the programs call
 * through DllImport("kernel32"): GetPrivateProfileString and WritePrivateProfileString.
 * Windows' kernel32 is not available here; Mono loads this library (libkernel32.so) from the
 * folder of the exe. Sections and keys match case-insensitively, as on Windows; paths may use
 * '\' separators. Calls are serialized, as Windows serializes them, so that threads writing
 * different keys of one file don't lose each other's writes.
 */
#include <ctype.h>
#include <pthread.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static pthread_mutex_t profile_lock = PTHREAD_MUTEX_INITIALIZER;

static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = '\0';
    return s;
}

/* Reads the whole file; NULL when it can't be opened. */
static char *read_all(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    char *buf;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    *len = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(*len + 1);
    *len = (long)fread(buf, 1, *len, f);
    buf[*len] = '\0';
    fclose(f);
    return buf;
}

/* Is this line "[section]"? */
static int is_section(const char *line, const char *section)
{
    char tmp[1024], *s, *e;
    snprintf(tmp, sizeof tmp, "%s", line);
    s = trim(tmp);
    if (*s != '[' || !(e = strchr(s, ']'))) return -1;
    *e = '\0';
    return strcasecmp(trim(s + 1), section) == 0;
}

/* Copies the value of "key=" into out when the line holds that key. */
static int key_value(const char *line, const char *key, char *out, size_t outlen)
{
    char tmp[4096], *eq;
    snprintf(tmp, sizeof tmp, "%s", line);
    if (!(eq = strchr(tmp, '='))) return 0;
    *eq = '\0';
    if (strcasecmp(trim(tmp), key) != 0) return 0;
    if (out) snprintf(out, outlen, "%s", trim(eq + 1));
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retval, int size, const char *filepath)
{
    char *path, *buf, *line, *save = NULL, value[4096];
    int in_section = 0, found = 0;
    long len;
    if (!retval || size <= 0) return 0;
    snprintf(value, sizeof value, "%s", def ? def : "");
    path = unix_path(filepath ? filepath : "");
    pthread_mutex_lock(&profile_lock);
    buf = read_all(path, &len);
    pthread_mutex_unlock(&profile_lock);
    free(path);
    if (buf && section && key) {
        for (line = strtok_r(buf, "\r\n", &save); line && !found; line = strtok_r(NULL, "\r\n", &save)) {
            int s = is_section(line, section);
            if (s >= 0) in_section = s;
            else if (in_section) found = key_value(line, key, value, sizeof value);
        }
    }
    free(buf);
    snprintf(retval, size, "%s", value);
    return (int)strlen(retval);
}

/* Writes key=val into [section], making the file, section or key when missing; a NULL key
   removes the section, a NULL val removes the key. Returns nonzero on success. */
long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *filepath)
{
    char *path, *buf, *p, *next;
    long len = 0;
    int in_section = 0, seen_section = 0, done = 0;
    FILE *out;
    if (!section || !filepath) return 0;
    path = unix_path(filepath);
    pthread_mutex_lock(&profile_lock);
    buf = read_all(path, &len);
    if (!(out = fopen(path, "wb"))) { pthread_mutex_unlock(&profile_lock); free(buf); free(path); return 0; }
    for (p = buf; p && *p; p = next) {
        size_t n = strcspn(p, "\r\n");
        char line[4096];
        int s;
        next = p + n;
        while (*next == '\r' || *next == '\n') next++;
        snprintf(line, sizeof line, "%.*s", (int)n, p);
        s = is_section(line, section);
        if (s >= 0) {
            if (in_section && !done && key && val) { fprintf(out, "%s=%s\r\n", key, val); done = 1; }
            in_section = s;
            seen_section |= s;
            if (s && !key) continue;
        } else if (in_section) {
            if (!key) continue;
            if (key_value(line, key, NULL, 0)) {
                if (val && !done) fprintf(out, "%s=%s\r\n", key, val);
                done = 1;
                continue;
            }
        }
        fprintf(out, "%s\r\n", line);
    }
    /* the key is written before the next section starts; here its section is the last one or new */
    if (!done && key && val) {
        if (!seen_section) fprintf(out, "[%s]\r\n", section);
        fprintf(out, "%s=%s\r\n", key, val);
    }
    fclose(out);
    pthread_mutex_unlock(&profile_lock);
    free(buf);
    free(path);
    return 1;
}
