/*
 * Stand-in for the meters' native SDS driver (the library behind
 * BriviNia.CommunicationHandlers.SDS.SDSver2). It serves each meter's disc from a folder
 * instead of a device:
 *
 *   $SDS_STANDIN_ROOT/<meter folder>/meter.txt   one "key=value" a line: name, product, version,
 *                                                serial, discs (e.g. "AB": file disc A, raw disc B),
 *                                                driver (e.g. 2.1)
 *   $SDS_STANDIN_ROOT/<meter folder>/<L><n>/...  the files of disc "<L><n>:/" (e.g. A0/Serial/Serial.arch)
 *   $SDS_STANDIN_ROOT/<meter folder>/<L><n>.raw/<page>
 *                                                raw page <page> (decimal) of disc "<L><n>:/"; a missing
 *                                                page reads as erased (all 0xFF), a shorter file is
 *                                                padded with 0xFF up to the 1056-byte page
 *
 * Meter folders are taken in name order. Results follow SDS.DOSStatus (0 = STATUS_OK);
 * getMeterDescription answers 1 for a described meter and 0 otherwise.
 */
#include <dirent.h>
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

#define PAGE_SIZE 1056
#define PAGE_COUNT 8192
#define MAX_METERS 16
#define TEXT_SIZE 256

enum
{
    STATUS_OK = 0,
    STATUS_INVALIDARGUMENT = 2,
    STATUS_NOTFOUND = 3,
    STATUS_NOTAFILE = 7,
    STATUS_IOERROR = 14
};

static const char *root_dir(void)
{
    const char *root = getenv("SDS_STANDIN_ROOT");
    return root != NULL ? root : ".";
}

static int compare_names(const void *a, const void *b)
{
    return strcmp(*(char *const *)a, *(char *const *)b);
}

/* Lists the meter folders (those holding meter.txt) in name order; returns their count. */
static int list_meters(char names[MAX_METERS][TEXT_SIZE])
{
    char *found[MAX_METERS];
    int count = 0;
    DIR *dir = opendir(root_dir());
    if (dir == NULL)
        return 0;
    struct dirent *entry;
    while ((entry = readdir(dir)) != NULL && count < MAX_METERS)
    {
        char path[4096];
        struct stat st;
        if (entry->d_name[0] == '.')
            continue;
        snprintf(path, sizeof(path), "%s/%s/meter.txt", root_dir(), entry->d_name);
        if (stat(path, &st) == 0)
            found[count++] = strdup(entry->d_name);
    }
    closedir(dir);
    qsort(found, count, sizeof(char *), compare_names);
    for (int i = 0; i < count; i++)
    {
        snprintf(names[i], TEXT_SIZE, "%s", found[i]);
        free(found[i]);
    }
    return count;
}

/* Reads the value of key from a meter's meter.txt into value; returns 1 when found. */
static int read_key(const char *meter, const char *key, char *value, size_t size)
{
    char path[4096];
    char line[TEXT_SIZE * 2];
    size_t keyLength = strlen(key);
    int found = 0;
    snprintf(path, sizeof(path), "%s/%s/meter.txt", root_dir(), meter);
    FILE *file = fopen(path, "r");
    if (file == NULL)
        return 0;
    while (!found && fgets(line, sizeof(line), file) != NULL)
    {
        if (strncmp(line, key, keyLength) == 0 && line[keyLength] == '=')
        {
            line[strcspn(line, "\r\n")] = '\0';
            snprintf(value, size, "%s", line + keyLength + 1);
            found = 1;
        }
    }
    fclose(file);
    return found;
}

/*
 * Splits "<L><n>:/rest" into the folder of its disc and the rest of the path. The disc letter
 * picks the meter whose "discs" holds it. Returns 0 when no meter has that disc.
 */
static int resolve(const char *sdsPath, char *discDir, size_t size, const char **rest)
{
    char names[MAX_METERS][TEXT_SIZE];
    if (sdsPath == NULL || strlen(sdsPath) < 3 || sdsPath[2] != ':')
        return 0;
    int count = list_meters(names);
    for (int i = 0; i < count; i++)
    {
        char discs[TEXT_SIZE];
        if (read_key(names[i], "discs", discs, sizeof(discs)) && strchr(discs, sdsPath[0]) != NULL)
        {
            snprintf(discDir, size, "%s/%s/%c%c", root_dir(), names[i], sdsPath[0], sdsPath[1]);
            *rest = sdsPath + 3;
            while (**rest == '/' || **rest == '\\')
                (*rest)++;
            return 1;
        }
    }
    return 0;
}

static int entry_path(const char *sdsPath, char *path, size_t size)
{
    char discDir[4096];
    const char *rest;
    if (!resolve(sdsPath, discDir, sizeof(discDir), &rest))
        return 0;
    snprintf(path, size, "%s/%s", discDir, rest);
    return 1;
}

static int page_path(const char *sdsPath, unsigned int page, char *path, size_t size)
{
    char discDir[4096];
    const char *rest;
    if (!resolve(sdsPath, discDir, sizeof(discDir), &rest) || page >= PAGE_COUNT)
        return 0;
    snprintf(path, size, "%s.raw/%u", discDir, page);
    return 1;
}

/* Creates the folders above path. */
static void make_parents(const char *path)
{
    char buffer[4096];
    snprintf(buffer, sizeof(buffer), "%s", path);
    for (char *p = buffer + 1; *p != '\0'; p++)
    {
        if (*p == '/')
        {
            *p = '\0';
            mkdir(buffer, 0755);
            *p = '/';
        }
    }
}

int OpenDisc(const char *path)
{
    char discDir[4096];
    const char *rest;
    return resolve(path, discDir, sizeof(discDir), &rest);
}

int CloseDisc(void)
{
    return 1;
}

int diskInfo(const char *path, unsigned int *pageCount, unsigned int *pageSize)
{
    char discDir[4096];
    const char *rest;
    if (!resolve(path, discDir, sizeof(discDir), &rest))
        return STATUS_NOTFOUND;
    *pageCount = PAGE_COUNT;
    *pageSize = PAGE_SIZE;
    return STATUS_OK;
}

int firstRawPageNumber(const char *path, unsigned int *page)
{
    char discDir[4096];
    const char *rest;
    if (!resolve(path, discDir, sizeof(discDir), &rest))
        return STATUS_NOTFOUND;
    *page = 0;
    return STATUS_OK;
}

int readRawPage(const char *path, unsigned int page, unsigned char *buffer)
{
    char file[4096];
    if (!page_path(path, page, file, sizeof(file)))
        return STATUS_INVALIDARGUMENT;
    memset(buffer, 0xFF, PAGE_SIZE);
    FILE *stream = fopen(file, "rb");
    if (stream != NULL)
    {
        fread(buffer, 1, PAGE_SIZE, stream);
        fclose(stream);
    }
    return STATUS_OK;
}

int writeRawPage(const char *path, unsigned int page, const unsigned char *buffer)
{
    char file[4096];
    if (!page_path(path, page, file, sizeof(file)))
        return STATUS_INVALIDARGUMENT;
    make_parents(file);
    FILE *stream = fopen(file, "wb");
    if (stream == NULL)
        return STATUS_IOERROR;
    size_t written = fwrite(buffer, 1, PAGE_SIZE, stream);
    fclose(stream);
    return written == PAGE_SIZE ? STATUS_OK : STATUS_IOERROR;
}

int isExist(const char *path)
{
    char file[4096];
    struct stat st;
    return entry_path(path, file, sizeof(file)) && stat(file, &st) == 0;
}

unsigned int getSize(const char *path)
{
    char file[4096];
    struct stat st;
    if (!entry_path(path, file, sizeof(file)) || stat(file, &st) != 0 || !S_ISREG(st.st_mode))
        return 0;
    return (unsigned int)st.st_size;
}

int readEntry(const char *path, unsigned char *buffer, unsigned int offset, unsigned int count)
{
    char file[4096];
    struct stat st;
    if (!entry_path(path, file, sizeof(file)) || stat(file, &st) != 0)
        return STATUS_NOTFOUND;
    if (!S_ISREG(st.st_mode))
        return STATUS_NOTAFILE;
    if ((unsigned long long)offset + count > (unsigned long long)st.st_size)
        return STATUS_INVALIDARGUMENT;
    FILE *stream = fopen(file, "rb");
    if (stream == NULL)
        return STATUS_IOERROR;
    size_t read = 0;
    if (fseek(stream, offset, SEEK_SET) == 0)
        read = fread(buffer, 1, count, stream);
    fclose(stream);
    return read == count ? STATUS_OK : STATUS_IOERROR;
}

int writeEntry(const char *path, const unsigned char *buffer, unsigned int length)
{
    char file[4096];
    if (!entry_path(path, file, sizeof(file)))
        return STATUS_NOTFOUND;
    make_parents(file);
    FILE *stream = fopen(file, "wb");
    if (stream == NULL)
        return STATUS_IOERROR;
    size_t written = length > 0 ? fwrite(buffer, 1, length, stream) : 0;
    fclose(stream);
    return written == length ? STATUS_OK : STATUS_IOERROR;
}

int removeEntry(const char *path)
{
    char file[4096];
    if (!entry_path(path, file, sizeof(file)))
        return STATUS_NOTFOUND;
    if (remove(file) != 0)
        return errno == ENOENT ? STATUS_NOTFOUND : STATUS_IOERROR;
    return STATUS_OK;
}

unsigned int getMeterCount(void)
{
    char names[MAX_METERS][TEXT_SIZE];
    return (unsigned int)list_meters(names);
}

/* The text buffers hold TEXT_SIZE bytes each (the managed wrapper passes them so). */
int getMeterDescription(int index, char *name, char *productName, char *softVersion, char *serialNumber,
    unsigned short *driverVersion, unsigned short *driverRevision, unsigned char *discNr, char *reserveNumber)
{
    char names[MAX_METERS][TEXT_SIZE];
    char driver[TEXT_SIZE] = "0.0";
    int count = list_meters(names);
    if (index < 0 || index >= count)
        return 0;
    const char *meter = names[index];
    if (!read_key(meter, "product", productName, TEXT_SIZE) || !read_key(meter, "discs", reserveNumber, TEXT_SIZE))
        return 0;
    if (!read_key(meter, "name", name, TEXT_SIZE))
        snprintf(name, TEXT_SIZE, "%s", productName);
    if (!read_key(meter, "version", softVersion, TEXT_SIZE))
        softVersion[0] = '\0';
    if (!read_key(meter, "serial", serialNumber, TEXT_SIZE))
        serialNumber[0] = '\0';
    read_key(meter, "driver", driver, sizeof(driver));
    unsigned int version = 0, revision = 0;
    sscanf(driver, "%u.%u", &version, &revision);
    *driverVersion = (unsigned short)version;
    *driverRevision = (unsigned short)revision;
    *discNr = (unsigned char)strlen(reserveNumber);
    return 1;
}
