/* Stand-in for the keyboard and for the Windows HID stack that HidDevice.Hid reaches it through
   (setupapi.dll, hid.dll, kernel32.dll; libsetupapi.so, libhid.so and libkernel32.so are links to
   libATBLLIB.so, so the keyboard shares its state with the board in board.cpp).
   The keyboard is one vendor HID interface with 64-byte input and output reports (65 with the
   report-ID byte 0), present while the board is not in DFU mode. Each open handle has its own
   queue of input reports, as the HID class driver keeps one per handle. The keyboard answers the
   frames of KeyBoardCommProtocol: 64 bytes, command in bytes 0-1, return code in byte 2 (0 = OK),
   data length in byte 5, CRC-16/CCITT-FALSE of the frame (bytes 6-7 taken as 0) in bytes 6-7 low
   byte first, data from byte 8. A frame with a wrong CRC gets return code 01 (a heartbeat, whose
   reply cannot carry a failure, gets no reply); an unknown command gets 02. EnterDFU takes the
   keyboard off HID (the board enters DFU mode); it comes back when the board leaves DFU mode.
   Structures are laid out as HidDevice.cs declares them (the 32-bit Windows layouts).
   Settings: STUB_KB_MODEL_ID (model ID in hex, default B00042), STUB_KB_HW_VERSION (default
   KB66-F256-PCB-V1-0-0-A), STUB_KB_SW_VERSION (default AT_KB66_V1.0.0). */
#include <stddef.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <string>
#include <deque>
#include <vector>
#include <mutex>
#include <condition_variable>
#include "stubs.h"

#define FRAME_LEN 64
#define REPORT_LEN (FRAME_LEN + 1)
#define MAX_QUEUED 32
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)
#define HIDP_STATUS_SUCCESS 0x00110000
#define HIDP_STATUS_INVALID_PREPARSED_DATA ((int32_t)0xC0110001)

struct GUID_ { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; };
struct SP_DEVICE_INTERFACE_DATA_ { uint32_t cbSize; GUID_ InterfaceClassGuid; uint32_t Flags; uint32_t Reserved; };
#pragma pack(push, 2)
struct SP_DEVICE_INTERFACE_DETAIL_DATA_W_ { uint32_t cbSize; char16_t DevicePath[1]; };
#pragma pack(pop)
struct HIDP_CAPS_ { uint16_t Usage, UsagePage, InputReportByteLength, OutputReportByteLength, Reserved[17], Counts[10]; };

static const GUID_ HID_GUID = {0x4D1E55B2, 0xF16F, 0x11CF, {0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30}};
static const char KB_PATH[] = "\\\\?\\hid#vid_1ea7&pid_6666&mi_02#8&1b3e6a2c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
/* The keyboard's preparsed data: its capabilities (vendor usage page). */
static const HIDP_CAPS_ KB_CAPS = {0x01, 0xFF00, REPORT_LEN, REPORT_LEN, {0}, {0}};

struct Handle { bool open, attached; std::deque<std::vector<uint8_t>> in; };
static std::mutex mtx;
static std::condition_variable cv;
static std::vector<Handle *> handles; /* handle value = index + 1; never reused */

static Handle *get_handle(void *h)
{
    intptr_t i = (intptr_t)h - 1;
    return (i >= 0 && i < (intptr_t)handles.size() && handles[i]->open) ? handles[i] : nullptr;
}

static const char *setting(const char *name, const char *def)
{
    const char *v = getenv(name);
    return v ? v : def;
}

static uint16_t crc16(const uint8_t *p, int n)
{
    uint16_t crc = 0xFFFF;
    for (int i = 0; i < n; i++) {
        crc ^= (uint16_t)(p[i] << 8);
        for (int b = 0; b < 8; b++)
            crc = (crc & 0x8000) ? (uint16_t)((crc << 1) ^ 0x1021) : (uint16_t)(crc << 1);
    }
    return crc;
}

/* Puts n bytes of data into the reply at byte 8 and their count at byte 5. */
static void put_data(uint8_t *rep, const uint8_t *data, size_t n)
{
    if (n > FRAME_LEN - 8)
        n = FRAME_LEN - 8;
    memcpy(rep + 8, data, n);
    rep[5] = (uint8_t)n;
}

/* The keyboard's firmware: handles one received frame (lock held). */
static void kb_frame(const uint8_t *req)
{
    uint8_t frame[FRAME_LEN], rep[FRAME_LEN] = {0};
    memcpy(frame, req, FRAME_LEN);
    frame[6] = frame[7] = 0;
    bool crc_ok = crc16(frame, FRAME_LEN) == (req[6] | req[7] << 8);
    bool enter_dfu = false;
    rep[0] = req[0];
    rep[1] = req[1];
    if (req[0] == 0x12) {
        if (!crc_ok)
            return;
    } else if (!crc_ok) {
        rep[2] = 0x01;
    } else {
        switch (req[0] << 8 | req[1]) {
        case 0x1106: { /* GetDeviceModelID */
            const char *hex = setting("STUB_KB_MODEL_ID", "B00042");
            uint8_t id[FRAME_LEN];
            size_t n = 0;
            for (; n < sizeof id && hex[2 * n] && hex[2 * n + 1]; n++) {
                char byte[3] = {hex[2 * n], hex[2 * n + 1], 0};
                id[n] = (uint8_t)strtoul(byte, nullptr, 16);
            }
            put_data(rep, id, n);
            break;
        }
        case 0x1101: { /* GetHardwareVersion */
            const char *v = setting("STUB_KB_HW_VERSION", "KB66-F256-PCB-V1-0-0-A");
            put_data(rep, (const uint8_t *)v, strlen(v));
            break;
        }
        case 0x1102: { /* GetSoftwareVersion */
            const char *v = setting("STUB_KB_SW_VERSION", "AT_KB66_V1.0.0");
            put_data(rep, (const uint8_t *)v, strlen(v));
            break;
        }
        case 0x1302: /* EnterDFU: answer, then restart into the bootloader */
            enter_dfu = true;
            break;
        case 0x1303: /* ParaRestoreTheFactory: the keyboard keeps no settings of its own */
            break;
        default:
            rep[2] = 0x02;
            break;
        }
    }
    uint16_t crc = crc16(rep, FRAME_LEN);
    rep[6] = (uint8_t)(crc & 0xFF);
    rep[7] = (uint8_t)(crc >> 8);

    std::vector<uint8_t> report(REPORT_LEN, 0);
    memcpy(report.data() + 1, rep, FRAME_LEN);
    for (Handle *h : handles) {
        if (!h->open || !h->attached)
            continue;
        h->in.push_back(report);
        if (h->in.size() > MAX_QUEUED)
            h->in.pop_front();
    }
    if (enter_dfu) {
        stub_board_set_dfu(1);
        for (Handle *h : handles)
            h->attached = false;
    }
    cv.notify_all();
}

extern "C" {

/* hid.dll */
void HidD_GetHidGuid(GUID_ *guid)
{
    *guid = HID_GUID;
}

uint8_t HidD_GetPreparsedData(void *h, const void **preparsed)
{
    std::lock_guard<std::mutex> lock(mtx);
    if (!get_handle(h))
        return 0;
    *preparsed = &KB_CAPS;
    return 1;
}

uint8_t HidD_FreePreparsedData(const void *preparsed)
{
    return preparsed == &KB_CAPS;
}

int32_t HidP_GetCaps(const void *preparsed, HIDP_CAPS_ *caps)
{
    if (preparsed != &KB_CAPS)
        return HIDP_STATUS_INVALID_PREPARSED_DATA;
    *caps = KB_CAPS;
    return HIDP_STATUS_SUCCESS;
}

/* setupapi.dll: a device information set is the number of HID interfaces present when it was
   made (0 or 1: the keyboard). */
void *SetupDiGetClassDevsW(const GUID_ *guid, const char16_t *enumerator, void *hwnd, uint32_t flags)
{
    (void)enumerator;
    (void)hwnd;
    (void)flags;
    int *set = new int;
    *set = (memcmp(guid, &HID_GUID, sizeof HID_GUID) == 0 && !stub_board_in_dfu()) ? 1 : 0;
    return set;
}

int32_t SetupDiEnumDeviceInterfaces(void *set, void *devInfo, const GUID_ *guid, uint32_t index,
                                    SP_DEVICE_INTERFACE_DATA_ *data)
{
    (void)devInfo;
    if (data->cbSize != sizeof *data || index >= (uint32_t)*(int *)set)
        return 0;
    data->InterfaceClassGuid = *guid;
    data->Flags = 1; /* SPINT_ACTIVE */
    data->Reserved = index;
    return 1;
}

int32_t SetupDiGetDeviceInterfaceDetailW(void *set, SP_DEVICE_INTERFACE_DATA_ *data,
                                         SP_DEVICE_INTERFACE_DETAIL_DATA_W_ *detail, uint32_t size,
                                         uint32_t *required, void *devInfo)
{
    (void)set;
    (void)data;
    (void)devInfo;
    uint32_t need = (uint32_t)(offsetof(SP_DEVICE_INTERFACE_DETAIL_DATA_W_, DevicePath) + sizeof KB_PATH * 2);
    if (required)
        *required = need;
    if (!detail || size < need || detail->cbSize != sizeof *detail)
        return 0;
    for (size_t i = 0; i < sizeof KB_PATH; i++)
        detail->DevicePath[i] = (char16_t)KB_PATH[i];
    return 1;
}

int32_t SetupDiDestroyDeviceInfoList(void *set)
{
    delete (int *)set;
    return 1;
}

/* kernel32.dll: only the keyboard's path can be opened. */
void *CreateFileW(const char16_t *name, uint32_t access, uint32_t share, void *security,
                  uint32_t disposition, uint32_t flags, void *templ)
{
    (void)access;
    (void)share;
    (void)security;
    (void)disposition;
    (void)flags;
    (void)templ;
    std::string path;
    for (; *name; name++)
        path += (char)*name;
    std::lock_guard<std::mutex> lock(mtx);
    if (stub_board_in_dfu() || strcasecmp(path.c_str(), KB_PATH) != 0)
        return INVALID_HANDLE_VALUE;
    handles.push_back(new Handle{true, true, {}});
    return (void *)(intptr_t)handles.size();
}

/* Blocks until an input report is queued; fails once the handle is closed or the device is gone. */
int32_t ReadFile(void *hFile, uint8_t *buffer, uint32_t toRead, uint32_t *read, void *overlapped)
{
    (void)overlapped;
    std::unique_lock<std::mutex> lock(mtx);
    *read = 0;
    Handle *h = get_handle(hFile);
    if (!h || toRead < REPORT_LEN)
        return 0;
    cv.wait(lock, [h] { return !h->open || !h->attached || !h->in.empty(); });
    if (!h->open || h->in.empty())
        return 0;
    memcpy(buffer, h->in.front().data(), REPORT_LEN);
    h->in.pop_front();
    *read = REPORT_LEN;
    return 1;
}

/* Takes one whole output report (report ID 0) and hands its frame to the keyboard. */
int32_t WriteFile(void *hFile, const uint8_t *buffer, uint32_t toWrite, uint32_t *written, void *overlapped)
{
    (void)overlapped;
    std::lock_guard<std::mutex> lock(mtx);
    *written = 0;
    Handle *h = get_handle(hFile);
    if (!h || !h->attached || stub_board_in_dfu() || toWrite != REPORT_LEN || buffer[0] != 0)
        return 0;
    kb_frame(buffer + 1);
    *written = toWrite;
    return 1;
}

int32_t CloseHandle(void *hObject)
{
    std::lock_guard<std::mutex> lock(mtx);
    Handle *h = get_handle(hObject);
    if (!h)
        return 0;
    h->open = false;
    h->in.clear();
    cv.notify_all();
    return 1;
}

}
