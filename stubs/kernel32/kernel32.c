/* Stand-in for the three Windows profile calls that AppUtil imports from kernel32
 * (GetPrivateProfileString, GetPrivateProfileInt, WritePrivateProfileString), built as
 * libkernel32.so for Mono off Windows. Strings arrive as UTF-8; the file is a plain INI file
 * of [section] and key=value lines, whose section and key names match whatever their case. */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE_MAX_LEN 4096

/* Cuts the spaces at both ends of s in place and gives its new start. */
static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* For a [section] line, tells whether it names section: 1 or 0; for any other line, -1.
 * Otherwise, when line is key=value and key matches, points *value at the value. */
static int parse(char *line, const char *section, const char *key, char **value)
{
    char *s = trim(line), *mark;
    *value = NULL;
    if (*s == '[') {
        if ((mark = strchr(s, ']')) != NULL) *mark = '\0';
        return strcasecmp(trim(s + 1), section) == 0;
    }
    if ((mark = strchr(s, '=')) != NULL) {
        *mark = '\0';
        if (strcasecmp(trim(s), key) == 0) *value = trim(mark + 1);
    }
    return -1;
}

/* Copies the value of key in section into out, cut to size with its terminator; 0 when absent. */
static int find(const char *section, const char *key, char *out, size_t size, const char *file)
{
    char line[LINE_MAX_LEN], *value;
    int in = 0, found = 0, header;
    FILE *f = fopen(file, "r");
    if (f == NULL) return 0;
    while (!found && fgets(line, sizeof line, f) != NULL) {
        header = parse(line, section, key, &value);
        if (header >= 0) in = header;
        else if (in && value != NULL) {
            snprintf(out, size, "%s", value);
            found = 1;
        }
    }
    fclose(f);
    return found;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *out, int size, const char *file)
{
    if (size <= 0) return 0;
    if (!find(section, key, out, size, file)) snprintf(out, size, "%s", def != NULL ? def : "");
    return (int)strlen(out);
}

/* Reads the leading digits of the value, as Windows does. */
int GetPrivateProfileInt(const char *section, const char *key, int def, const char *file)
{
    char value[64];
    return find(section, key, value, sizeof value, file) ? atoi(value) : def;
}

/* Replaces the key's line, or adds the key at the end of its section, or the section at the end
 * of the file, keeping every other line. */
int WritePrivateProfileString(const char *section, const char *key, const char *str, const char *file)
{
    char line[LINE_MAX_LEN], copy[LINE_MAX_LEN], *value, *text = NULL;
    size_t len = 0;
    int in = 0, done = 0, header;
    FILE *out = open_memstream(&text, &len), *f = fopen(file, "r");
    while (f != NULL && fgets(line, sizeof line, f) != NULL) {
        strcpy(copy, line);
        header = done ? -1 : parse(copy, section, key, &value);
        if (header >= 0 && in) {
            fprintf(out, "%s=%s\n", key, str);
            done = 1;
        } else if (header >= 0) {
            in = header;
        } else if (!done && in && value != NULL) {
            fprintf(out, "%s=%s\n", key, str);
            done = 1;
            continue;
        }
        fputs(line, out);
    }
    if (f != NULL) fclose(f);
    if (!done) {
        fflush(out);
        if (len > 0 && text[len - 1] != '\n') fputs("\n", out);
        if (!in) fprintf(out, "[%s]\n", section);
        fprintf(out, "%s=%s\n", key, str);
    }
    fclose(out);
    if ((f = fopen(file, "w")) == NULL) {
        free(text);
        return 0;
    }
    fwrite(text, 1, len, f);
    fclose(f);
    free(text);
    return 1;
}
