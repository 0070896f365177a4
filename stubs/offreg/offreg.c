/* Stand-in for the Windows offline registry library (offreg.dll) that the 004 agent's
 * StreamingProfileReader calls through P/Invoke: OROpenHive, OROpenKey, OREnumKey, ORGetValue,
 * ORCloseKey and ORCloseHive, answered from the hive file by Debian's hivex library.
 * Strings arrive as UTF-8 (CharSet.Auto on Linux), key names go back as single-byte characters,
 * value data goes back as stored in the hive (REG_SZ as UTF-16LE). Return codes are Win32 ones.
 * Build: cc -shared -fPIC -o offreg.dll offreg.c $(pkg-config --cflags --libs hivex) */
#include <hivex.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259

typedef struct { hive_h *hive; hive_node_h node; } or_key;

static or_key *new_key(hive_h *hive, hive_node_h node)
{
    or_key *key = malloc(sizeof(or_key));
    key->hive = hive;
    key->node = node;
    return key;
}

/* Follows a backslash-separated path below node, names matched ignoring case; 0 when missing. */
static hive_node_h find(hive_h *hive, hive_node_h node, const char *path)
{
    char *copy = strdup(path), *rest, *part;
    for (part = strtok_r(copy, "\\", &rest); part && node; part = strtok_r(NULL, "\\", &rest))
        node = hivex_node_get_child(hive, node, part);
    free(copy);
    return node;
}

uint32_t OROpenHive(const char *path, or_key **result)
{
    hive_h *hive = hivex_open(path, 0);
    *result = hive ? new_key(hive, hivex_root(hive)) : NULL;
    return hive ? 0 : ERROR_FILE_NOT_FOUND;
}

uint32_t ORCloseHive(or_key *key)
{
    if (!key) return ERROR_INVALID_HANDLE;
    hivex_close(key->hive);
    free(key);
    return 0;
}

uint32_t OROpenKey(or_key *key, const char *subkey, or_key **result)
{
    hive_node_h node = key ? find(key->hive, key->node, subkey) : 0;
    *result = node ? new_key(key->hive, node) : NULL;
    return !key ? ERROR_INVALID_HANDLE : node ? 0 : ERROR_FILE_NOT_FOUND;
}

uint32_t ORCloseKey(or_key *key)
{
    if (!key) return ERROR_INVALID_HANDLE;
    free(key);
    return 0;
}

/* Name of the index-th subkey into name; *size is the buffer size in characters on entry and
 * the name length on return. */
uint32_t OREnumKey(or_key *key, int32_t index, char *name, int32_t *size, void *class_name, void *class_size, void *last_write)
{
    if (!key) return ERROR_INVALID_HANDLE;
    hive_node_h *children = hivex_node_children(key->hive, key->node);
    if (!children) return ERROR_NO_MORE_ITEMS;
    int32_t count = 0;
    while (children[count]) count++;
    uint32_t code = ERROR_NO_MORE_ITEMS;
    if (index >= 0 && index < count) {
        char *child = hivex_node_name(key->hive, children[index]);
        int32_t length = (int32_t) strlen(child);
        code = length < *size ? 0 : ERROR_MORE_DATA;
        if (!code) memcpy(name, child, length + 1);
        *size = length;
        free(child);
    }
    free(children);
    return code;
}

/* Value of value_name in subkey (or in the key itself when subkey is empty); *size is the
 * buffer size in bytes on entry and the data size on return. */
uint32_t ORGetValue(or_key *key, const char *subkey, const char *value_name, uint32_t *type, uint8_t *data, int32_t *size)
{
    if (!key) return ERROR_INVALID_HANDLE;
    hive_node_h node = subkey && *subkey ? find(key->hive, key->node, subkey) : key->node;
    hive_value_h value = node ? hivex_node_get_value(key->hive, node, value_name ? value_name : "") : 0;
    if (!value) return ERROR_FILE_NOT_FOUND;
    hive_type value_type;
    size_t length;
    char *bytes = hivex_value_value(key->hive, value, &value_type, &length);
    if (!bytes) return ERROR_FILE_NOT_FOUND;
    if (type) *type = value_type;
    uint32_t code = !data || (int32_t) length <= *size ? 0 : ERROR_MORE_DATA;
    if (!code && data) memcpy(data, bytes, length);
    *size = (int32_t) length;
    free(bytes);
    return code;
}
