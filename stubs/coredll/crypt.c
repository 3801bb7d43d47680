/*
 * Stand-in for the CryptoAPI calls of coredll.dll (Windows CE) that Util.Crypto makes, acting as
 * the Microsoft Base Cryptographic Provider: an MD5 hash (CALG_MD5), an RC2 key derived from it
 * (CALG_RC2: the provider's default 40-bit key, i.e. the first 5 bytes of the hash followed by
 * 11 zero salt bytes, 40 effective bits), CBC from a zero IV with PKCS#5 padding of the final
 * block. MD5 and RC2 are nettle's. A failure returns FALSE with the error code in errno, where
 * Mono's SetLastError reads it.
 */
#include <errno.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <nettle/arctwo.h>
#include <nettle/cbc.h>
#include <nettle/md5.h>

#define CALG_MD5 0x8003
#define CALG_RC2 0x6602
#define NTE_BAD_DATA ((int)0x80090005)
#define ERROR_MORE_DATA 234
#define KEY_BYTES 5
#define SALT_BYTES 11
#define BLOCK ARCTWO_BLOCK_SIZE

typedef struct { struct arctwo_ctx ctx; uint8_t iv[BLOCK]; } rc2_key;

int CryptAcquireContext(void **phProv, const char *container, const char *provider, uint32_t type, uint32_t flags)
{
    static int prov;
    *phProv = &prov;
    return 1;
}

int CryptReleaseContext(void *hProv, uint32_t flags)
{
    return 1;
}

int CryptCreateHash(void *hProv, uint32_t algid, void *hKey, uint32_t flags, void **phHash)
{
    struct md5_ctx *hash;
    if (algid != CALG_MD5 || (hash = malloc(sizeof *hash)) == NULL) return 0;
    md5_init(hash);
    *phHash = hash;
    return 1;
}

int CryptHashData(void *hHash, const uint8_t *data, uint32_t len, uint32_t flags)
{
    md5_update(hHash, len, data);
    return 1;
}

int CryptDestroyHash(void *hHash)
{
    free(hHash);
    return 1;
}

int CryptDeriveKey(void *hProv, uint32_t algid, void *hHash, uint32_t flags, void **phKey)
{
    uint8_t digest[MD5_DIGEST_SIZE], material[KEY_BYTES + SALT_BYTES] = {0};
    rc2_key *key;
    if (algid != CALG_RC2 || (key = calloc(1, sizeof *key)) == NULL) return 0;
    md5_digest(hHash, sizeof digest, digest);
    memcpy(material, digest, KEY_BYTES);
    arctwo_set_key_ekb(&key->ctx, sizeof material, material, KEY_BYTES * 8);
    *phKey = key;
    return 1;
}

int CryptDestroyKey(void *hKey)
{
    free(hKey);
    return 1;
}

/* Encrypts *len bytes in place; the final block is padded. Without a buffer only the size is told. */
int CryptEncrypt(void *hKey, void *hHash, int final, uint32_t flags, uint8_t *data, uint32_t *len, uint32_t bufLen)
{
    rc2_key *key = hKey;
    uint32_t size = final ? (*len / BLOCK + 1) * BLOCK : *len;
    if (data == NULL || size > bufLen)
    {
        *len = size;
        if (data == NULL) return 1;
        errno = ERROR_MORE_DATA;
        return 0;
    }
    memset(data + *len, size - *len, size - *len);
    cbc_encrypt(&key->ctx, (nettle_cipher_func *)arctwo_encrypt, BLOCK, key->iv, size, data, data);
    if (final) memset(key->iv, 0, BLOCK);
    *len = size;
    return 1;
}

/* Decrypts *len bytes in place; on the final block the padding is checked and taken off. */
int CryptDecrypt(void *hKey, void *hHash, int final, uint32_t flags, uint8_t *data, uint32_t *len)
{
    rc2_key *key = hKey;
    uint32_t pad, i;
    if (*len % BLOCK != 0 || (final && *len == 0))
    {
        errno = NTE_BAD_DATA;
        return 0;
    }
    cbc_decrypt(&key->ctx, (nettle_cipher_func *)arctwo_decrypt, BLOCK, key->iv, *len, data, data);
    if (!final) return 1;
    memset(key->iv, 0, BLOCK);
    pad = data[*len - 1];
    for (i = 1; i <= pad && pad <= BLOCK; i++)
        if (data[*len - i] != pad) break;
    if (pad == 0 || pad > BLOCK || i <= pad)
    {
        errno = NTE_BAD_DATA;
        return 0;
    }
    *len -= pad;
    return 1;
}
