/*
 * Stand-in for the Windows COM library (ole32.dll) on Linux. No COM classes exist on this
 * machine, so every activation gives a bare object that answers to IUnknown alone: asking it
 * for any other interface fails, and the caller's managed code then sees a null interface
 * instead of the runtime aborting on a failed activation.
 */
#include <stdlib.h>
#include <string.h>

#define S_OK 0
#define E_NOINTERFACE ((int)0x80004002u)
#define E_POINTER ((int)0x80004003u)
#define E_OUTOFMEMORY ((int)0x8007000Eu)

typedef struct {
    unsigned int Data1;
    unsigned short Data2;
    unsigned short Data3;
    unsigned char Data4[8];
} GUID;

static const GUID IID_IUnknown = {
    0x00000000, 0x0000, 0x0000, { 0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46 }
};

typedef struct BareObject BareObject;

typedef struct {
    int (*QueryInterface)(BareObject *self, const GUID *riid, void **ppv);
    unsigned int (*AddRef)(BareObject *self);
    unsigned int (*Release)(BareObject *self);
} IUnknownVtbl;

struct BareObject {
    const IUnknownVtbl *vtbl;
    unsigned int refs;
};

/* The count may change on the finalizer thread, hence the atomic updates. */
static unsigned int bare_AddRef(BareObject *self)
{
    return __atomic_add_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
}

static unsigned int bare_Release(BareObject *self)
{
    unsigned int refs = __atomic_sub_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
    if (refs == 0)
        free(self);
    return refs;
}

static int bare_QueryInterface(BareObject *self, const GUID *riid, void **ppv)
{
    if (ppv == NULL)
        return E_POINTER;
    if (riid != NULL && memcmp(riid, &IID_IUnknown, sizeof(GUID)) == 0) {
        bare_AddRef(self);
        *ppv = self;
        return S_OK;
    }
    *ppv = NULL;
    return E_NOINTERFACE;
}

static const IUnknownVtbl bare_vtbl = { bare_QueryInterface, bare_AddRef, bare_Release };

int CoCreateInstance(const void *rclsid, void *outer, unsigned ctx, const void *riid, void **ppv)
{
    BareObject *obj;

    (void)rclsid;
    (void)outer;
    (void)ctx;
    (void)riid;
    if (ppv == NULL)
        return E_POINTER;
    obj = malloc(sizeof *obj);
    if (obj == NULL) {
        *ppv = NULL;
        return E_OUTOFMEMORY;
    }
    obj->vtbl = &bare_vtbl;
    obj->refs = 1;
    *ppv = obj;
    return S_OK;
}
