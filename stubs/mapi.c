/*
 * Stand-in for MAPI's native DLLs, MAPI32.DLL and MAPIProp.DLL, which are Windows and Outlook
 * code. The build compiles this file under both names. Each call is handed to the item's
 * MAPIOBJECT, the Outlook stand-in's MapiObject, through its IMapiProps interface
 * (stubs/Outlook.cs), which keeps what was set.
 */
#include <stdint.h>

#define PT_STRING8 0x1E

typedef struct
{
	uint32_t data1;
	uint16_t data2;
	uint16_t data3;
	uint8_t data4[8];
} Guid;

typedef struct MapiProps MapiProps;

typedef struct
{
	int (*QueryInterface)(MapiProps *self, const Guid *iid, MapiProps **out);
	uint32_t (*AddRef)(MapiProps *self);
	uint32_t (*Release)(MapiProps *self);
	int (*SetString)(MapiProps *self, uint32_t tag, const char *value);
	int (*SetLong)(MapiProps *self, uint32_t tag, int64_t value);
	int (*Delete)(MapiProps *self, uint32_t tag);
	int (*SetMeeting)(MapiProps *self, int64_t startTime, int64_t endTime, const char *location);
} MapiPropsVtbl;

struct MapiProps
{
	const MapiPropsVtbl *vtbl;
};

/* The Guid of IMapiProps */
static const Guid IID_IMapiProps = { 0x5B1E2C7A, 0x93D4, 0x4F60, { 0x8A, 0x2B, 0x6C, 0x0D, 0x1E, 0x2F, 0x3A, 0x4B } };

#define E_NOINTERFACE ((int)0x80004002)

/* Calls one IMapiProps method on mapiObject, which must be released after */
#define CALL(mapiObject, method, ...) \
	MapiProps *props; \
	int result = mapiObject->vtbl->QueryInterface(mapiObject, &IID_IMapiProps, &props); \
	if(result != 0) \
		return E_NOINTERFACE; \
	result = props->vtbl->method(props, __VA_ARGS__); \
	props->vtbl->Release(props); \
	return result;

int MAPIInitialize(int reserved)
{
	return 0;
}

int MAPIUninitialize(void)
{
	return 0;
}

/* Both managed forms land here: the value is a string pointer for a PT_STRING8 tag, else a
   64-bit integer */
int SetMapiProp(MapiProps *mapiObject, uint32_t propTag, int64_t propValue)
{
	if((propTag & 0xFFFF) == PT_STRING8)
	{
		CALL(mapiObject, SetString, propTag, (const char *)(intptr_t)propValue)
	}
	CALL(mapiObject, SetLong, propTag, propValue)
}

int DeleteMapiProp(MapiProps *mapiObject, uint32_t propTag)
{
	CALL(mapiObject, Delete, propTag)
}

int SetMeetingProp(MapiProps *mapiObject, int64_t startTime, int64_t endTime, const char *location, int unique)
{
	CALL(mapiObject, SetMeeting, startTime, endTime, location)
}
