/* Stand-in for Windows' kernel32.dll on Linux, built as libkernel32.dll.so: only
   GetPrivateProfileString, the UTF-16 form that IniFile calls. It reads the value
   of key in [section] of the .ini file at filePath; the default where any is missing. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

typedef uint16_t wchar16;

static size_t Length(const wchar16 *text)
{
    size_t n = 0;
    while (text[n])
        n++;
    return n;
}

static int IsSpace(wchar16 c)
{
    return c == ' ' || c == '\t' || c == '\r' || c == '\n';
}

static wchar16 Lower(wchar16 c)
{
    return c >= 'A' && c <= 'Z' ? c + 32 : c;
}

// Narrows text[*from, *to) to leave out the spaces around it
static void Trim(const wchar16 *text, long *from, long *to)
{
    while (*from < *to && IsSpace(text[*from]))
        (*from)++;
    while (*to > *from && IsSpace(text[*to - 1]))
        (*to)--;
}

// Whether text[from, to), spaces trimmed, is name, case-insensitive
static int SameName(const wchar16 *text, long from, long to, const wchar16 *name)
{
    Trim(text, &from, &to);
    size_t n = Length(name);
    if ((size_t)(to - from) != n)
        return 0;
    for (size_t i = 0; i < n; i++)
        if (Lower(text[from + i]) != Lower(name[i]))
            return 0;
    return 1;
}

// Reads the UTF-8 file at path as UTF-16 into *text; returns its length, or -1
static long ReadFile16(const wchar16 *path, wchar16 **text)
{
    // Windows looks for a file name without a full path in its own folder, which this machine lacks
    if (path[0] != '/')
        return -1;
    size_t n = Length(path), size = 0;
    char *name = malloc(3 * n + 1), *bytes;
    unsigned char *p = (unsigned char *)name;
    for (size_t i = 0; i < n; i++)
    {
        uint32_t c = path[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n)
            c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
        if (c < 0x80)
            *p++ = c;
        else
        {
            int extra = c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
            *p++ = (uint8_t)(0xFF00 >> (extra + 1)) | (c >> (6 * extra));
            while (extra--)
                *p++ = 0x80 | ((c >> (6 * extra)) & 0x3F);
        }
    }
    *p = 0;
    FILE *file = fopen(name, "rb");
    free(name);
    if (!file)
        return -1;
    fseek(file, 0, SEEK_END);
    size = ftell(file);
    rewind(file);
    bytes = malloc(size + 1);
    size = fread(bytes, 1, size, file);
    fclose(file);
    *text = malloc((size + 1) * sizeof(wchar16));
    n = 0;
    for (size_t i = 0; i < size; )
    {
        unsigned char b = bytes[i++];
        int extra = b >= 0xF0 ? 3 : b >= 0xE0 ? 2 : b >= 0xC0 ? 1 : 0;
        uint32_t c = extra ? b & (0x3F >> extra) : b;
        while (extra-- && i < size)
            c = (c << 6) | (bytes[i++] & 0x3F);
        if (c >= 0x10000)
        {
            (*text)[n++] = 0xD800 + ((c - 0x10000) >> 10);
            c = 0xDC00 + ((c - 0x10000) & 0x3FF);
        }
        if (c != 0xFEFF)
            (*text)[n++] = c;
    }
    free(bytes);
    return n;
}

int GetPrivateProfileString(const wchar16 *section, const wchar16 *key, const wchar16 *defaultValue,
                            wchar16 *buffer, int size, const wchar16 *filePath)
{
    static const wchar16 empty[1] = { 0 };
    const wchar16 *value = defaultValue ? defaultValue : empty;
    size_t n = Length(value);
    wchar16 *text = NULL;
    long length = ReadFile16(filePath, &text);
    int inSection = 0;
    for (long start = 0, next; start < length; start = next + 1)
    {
        for (next = start; next < length && text[next] != '\n'; next++)
            ;
        long from = start, end = next, equals = start;
        Trim(text, &from, &end);
        if (from < end && text[from] == '[')
        {
            long close = from;
            while (close < end && text[close] != ']')
                close++;
            inSection = SameName(text, from + 1, close, section);
            continue;
        }
        while (equals < end && text[equals] != '=')
            equals++;
        if (inSection && equals < end && SameName(text, from, equals, key))
        {
            from = equals + 1;
            Trim(text, &from, &end);
            value = text + from;
            n = end - from;
            break;
        }
    }
    if (size <= 0)
        n = 0;
    else
    {
        if (n > (size_t)size - 1)
            n = size - 1;
        for (size_t i = 0; i < n; i++)
            buffer[i] = value[i];
        buffer[n] = 0;
    }
    free(text);
    return n;
}
