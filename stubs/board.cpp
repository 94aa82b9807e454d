/* Stand-in for the device library ATBLLIB.dll: the board, an MCU and its bootloader, in memory.
   The MCU has 256 KB of flash at 0x08000000 in 2 KB sectors, system memory (flash size in KB at
   0x1FFFF7E0, 12-byte UID at 0x1FFFF7E8, 8-byte BID at 0x1FFFB100), 24 option bytes in
   COptionByte's order (read raw at 0x1FFFF800 as value/complement pairs), read-out protection
   (RDP byte 0xA5 off, 0xCC level 2, anything else level 1), write protection (WRP0-3, one bit per
   4 sectors, a cleared bit protects), a security library (SLIB, enforced from the next reset) and
   bank 3 (external SPI flash at 0x08400000 in 4 KB pages, indices from 0x8000; the flash chip on
   the SPIM answers only when bank 3 is enabled with its type, env STUB_BOARD_SPIM_TYPE, default
   0x91 (quad SPI; 0x90 plain SPI, 0 none fitted): otherwise writes are lost and it reads as 0xFF).
   The flash is also readable from address 0 (boot alias).
   Its bootloader answers on one COM port (env STUB_BOARD_COM, default 3; interface type 0) and,
   while in DFU mode (env STUB_BOARD_DFU=1 starts it so, default 0), as USB DFU device 0 (interface
   type 2). Only the entry points the program calls, with ATBLLIB.cs's parameter layouts and codes.
   STUB_Reset puts the board back to its start state (for tests). */
#include <atomic>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <mutex>
#include <vector>
#include "stubs.h"

namespace {

// Return codes of ATBLLIB.cs
enum : uint8_t {
    SUCCESS = 0x00, NO_COM_AVAILABLE = 0x01, COM_ALREADY_OPENED = 0x02, CANT_OPEN_COM = 0x03,
    READ_FAIL = 0x05, NO_DFU_AVAILABLE = 0x51, DFU_ALREADY_OPENED = 0x52,
    CANT_INIT_BL = 0x11, CMD_NOT_ALLOWED = 0x13, INPUT_PARAMS_ERROR = 0x21,
    SLIB_HASBEEN_ENABLE_ERROR = 0x31, SLIB_STARTPAGE_ERROR = 0x32, SLIB_STARTDATAPAGE_ERROR = 0x33,
    SLIB_ENDPAGE_ERROR = 0x34, SLIB_PASSWORD_ERROR = 0x35, SLIB_DISABLE_PASSWORD_ERROR = 0x41,
};

const uint32_t FLASH_BASE = 0x08000000, SECTOR_SIZE = 2048, SECTORS = 128;
const uint32_t FLASH_SIZE = SECTORS * SECTOR_SIZE;
const uint32_t BANK3_BASE = 0x08400000, BANK3_PAGE = 4096, BANK3_INDEX = 0x8000, BANK3_MAX = 0x1000000;
const uint32_t FSIZE_ADDR = 0x1FFFF7E0, UID_ADDR = 0x1FFFF7E8, BID_ADDR = 0x1FFFB100, OB_ADDR = 0x1FFFF800;
const int OB_COUNT = 24, SECTORS_PER_WRP_BIT = 4, SLIB_TRIES = 3;
const uint8_t RDP_OFF = 0xA5, RDP_LEVEL2 = 0xCC, BL_VERSION = 0x10;
const uint8_t PID[2] = {0x02, 0x42};
const uint8_t UID[12] = {0x4B, 0x42, 0x46, 0x32, 0x35, 0x36, 0x00, 0x01, 0x20, 0x24, 0x10, 0x07};
const uint8_t BID[8] = {0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x41, 0xFF};
const uint16_t USB_VID = 0x1209, USB_PID = 0x0242;
const int NAME_SLOT = 255; // FormConnection reads one device name per 255-char slot

struct Port {
    bool open;
    int32_t parity, bits;
};

struct Board {
    uint8_t flash[FLASH_SIZE];
    uint8_t ob[OB_COUNT];
    std::vector<uint8_t> bank3; // empty until bank 3 is enabled
    uint8_t bank3_type, spim_remap, spim_chip;
    uint32_t bank3_da;
    bool slib_on, slib_locked; // locked: enforced, from the first reset after enabling
    uint32_t slib_password;
    uint16_t slib_start, slib_data, slib_end;
    int slib_tries;
    bool in_bl; // the bootloader runs (false after GO: the user program runs)
    uint8_t com_type;
    int board_com;
    Port com[256];
    bool dfu_open;
};

std::atomic<int> g_in_dfu(0);

std::recursive_mutex &lock()
{
    static std::recursive_mutex m;
    return m;
}

int env_int(const char *name, int def)
{
    const char *v = getenv(name);
    return (v && *v) ? (int)strtol(v, nullptr, 0) : def;
}

void reset_board(Board &b)
{
    memset(b.flash, 0xFF, sizeof b.flash);
    memset(b.ob, 0xFF, sizeof b.ob);
    b.ob[0] = RDP_OFF;
    b.bank3.clear();
    b.bank3_type = b.spim_remap = 0;
    b.spim_chip = (uint8_t)env_int("STUB_BOARD_SPIM_TYPE", 0x91);
    b.bank3_da = 0;
    b.slib_on = b.slib_locked = false;
    b.slib_password = 0;
    b.slib_start = b.slib_data = b.slib_end = 0;
    b.slib_tries = SLIB_TRIES;
    b.in_bl = true;
    b.com_type = 0;
    b.board_com = env_int("STUB_BOARD_COM", 3);
    memset(b.com, 0, sizeof b.com);
    b.dfu_open = false;
    g_in_dfu = env_int("STUB_BOARD_DFU", 0) ? 1 : 0;
}

Board &B()
{
    static Board *b = [] { Board *n = new Board(); reset_board(*n); return n; }();
    return *b;
}

// A system reset: the MCU restarts in its bootloader, and an enabled SLIB takes effect.
void system_reset(Board &b)
{
    b.in_bl = true;
    b.slib_locked = b.slib_on;
}

bool rdp_on(const Board &b) { return b.ob[0] != RDP_OFF; }

// Handles: interface type 2 (USB DFU) gives the device index, other types the COM port number.
bool is_dfu(const Board &b) { return b.com_type == 2; }

// Checks the link of a handle: open, and (need_bl) the bootloader answers on it.
uint8_t check_link(void *h, bool need_bl)
{
    Board &b = B();
    intptr_t n = (intptr_t)h;
    if (is_dfu(b)) {
        return (n == 0 && b.dfu_open) ? SUCCESS : NO_DFU_AVAILABLE;
    }
    if (n < 1 || n > 255 || !b.com[n].open) {
        return NO_COM_AVAILABLE;
    }
    return (need_bl && !b.in_bl) ? READ_FAIL : SUCCESS;
}

#define LINK(h)                                             \
    std::lock_guard<std::recursive_mutex> guard(lock());    \
    Board &b = B();                                         \
    do {                                                    \
        uint8_t link_ = check_link(h, true);                \
        if (link_ != SUCCESS) return link_;                 \
    } while (0)

// Sector index of a flash or bank 3 address, -1 outside both.
int sector_of(const Board &b, uint32_t a)
{
    if (a >= FLASH_BASE && a - FLASH_BASE < FLASH_SIZE) return (a - FLASH_BASE) / SECTOR_SIZE;
    if (a >= BANK3_BASE && a - BANK3_BASE < b.bank3.size()) return BANK3_INDEX + (a - BANK3_BASE) / BANK3_PAGE;
    return -1;
}

uint8_t *cell(Board &b, uint32_t a)
{
    if (a >= FLASH_BASE && a - FLASH_BASE < FLASH_SIZE) return &b.flash[a - FLASH_BASE];
    if (a >= BANK3_BASE && a - BANK3_BASE < b.bank3.size()) return &b.bank3[a - BANK3_BASE];
    return nullptr;
}

bool write_protected(const Board &b, int sector)
{
    // WRP bit: one per 4 sectors; bit 31 (WRP3 bit 7) covers the rest and bank 3.
    int bit = sector >= (int)BANK3_INDEX ? 31 : sector / SECTORS_PER_WRP_BIT;
    if (bit > 31) bit = 31;
    if (!(b.ob[4 + bit / 8] & (1 << (bit % 8)))) return true;
    return b.slib_locked && sector >= b.slib_start && sector <= b.slib_end;
}

// One byte as a read command sees it, -1 where nothing answers (or SLIB code pages). From 0 the
// flash is aliased: the board boots from flash, and its firmware enters the bootloader itself.
int read_byte(Board &b, uint32_t a)
{
    if (a < FLASH_SIZE) a += FLASH_BASE;
    if (uint8_t *c = cell(b, a)) {
        int s = sector_of(b, a);
        if (s >= (int)BANK3_INDEX && b.bank3_type != b.spim_chip) return 0xFF;
        if (b.slib_locked && s >= b.slib_start && s < b.slib_data) return -1;
        return *c;
    }
    if (a - FSIZE_ADDR < 2) return ((FLASH_SIZE / 1024) >> (8 * (a - FSIZE_ADDR))) & 0xFF;
    if (a - UID_ADDR < sizeof UID) return UID[a - UID_ADDR];
    if (a - BID_ADDR < sizeof BID) return BID[a - BID_ADDR];
    if (a - OB_ADDR < 2 * OB_COUNT) {
        uint8_t v = b.ob[(a - OB_ADDR) / 2];
        return ((a - OB_ADDR) % 2) ? (uint8_t)~v : v;
    }
    return -1;
}

// The whole range [a, a+len) lies in one memory (flash or bank 3).
bool in_one_memory(const Board &b, uint32_t a, uint32_t len)
{
    if (len == 0) return true;
    uint64_t end = (uint64_t)a + len;
    if (a >= FLASH_BASE && end <= (uint64_t)FLASH_BASE + FLASH_SIZE) return true;
    return a >= BANK3_BASE && end <= (uint64_t)BANK3_BASE + b.bank3.size();
}

// bTruncateLeadFFForDnLoad: leading 0xFF bytes are left out (erased flash holds them already).
void truncate_lead_ff(uint32_t &a, const uint8_t *&p, uint32_t &len, int truncate)
{
    while (truncate && len > 0 && *p == 0xFF) {
        a++;
        p++;
        len--;
    }
}

uint8_t erase_sectors(Board &b, const std::vector<int> &sectors)
{
    for (int s : sectors) {
        if (write_protected(b, s)) return CMD_NOT_ALLOWED;
    }
    for (int s : sectors) {
        if (s >= (int)BANK3_INDEX) {
            memset(&b.bank3[(s - BANK3_INDEX) * BANK3_PAGE], 0xFF, BANK3_PAGE);
        } else {
            memset(&b.flash[s * SECTOR_SIZE], 0xFF, SECTOR_SIZE);
        }
    }
    return SUCCESS;
}

void add_internal(std::vector<int> &v)
{
    for (uint32_t s = 0; s < SECTORS; s++) v.push_back(s);
}

void add_bank3(const Board &b, std::vector<int> &v)
{
    for (uint32_t p = 0; p < b.bank3.size() / BANK3_PAGE; p++) v.push_back(BANK3_INDEX + p);
}

// CRC-32 (polynomial 0x04C11DB7, MSB first, initial value 0, no final XOR) over 32-bit
// little-endian words, as the CRC unit of this series computes it.
uint32_t crc32_words(const uint8_t *p, uint32_t len)
{
    uint32_t crc = 0;
    for (uint32_t i = 0; i < len; i++) {
        uint8_t t = p[(i & ~3u) + 3 - (i & 3)];
        crc ^= (uint32_t)t << 24;
        for (int k = 0; k < 8; k++) crc = (crc & 0x80000000) ? (crc << 1) ^ 0x04C11DB7 : crc << 1;
    }
    return crc;
}

} // namespace

int stub_board_in_dfu(void)
{
    B();
    return g_in_dfu;
}

void stub_board_set_dfu(int on)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    Board &b = B();
    g_in_dfu = on ? 1 : 0;
    if (on) {
        b.in_bl = true; // the keyboard's firmware has handed over to the bootloader
    } else {
        b.dfu_open = false; // the DFU device is gone from the bus
    }
}

extern "C" {

void STUB_Reset(void)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    reset_board(B());
}

uint8_t TARGET_SetComIntType(uint8_t com_int_type)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    if (com_int_type > 2) return INPUT_PARAMS_ERROR;
    B().com_type = com_int_type;
    return SUCCESS;
}

uint8_t SetCOMSettings(void **phCOM, int32_t numPort, int32_t speedInBaud, int32_t nbBit, int32_t parity, float nbStopBit)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    (void)nbStopBit;
    *phCOM = (void *)(intptr_t)numPort;
    if (numPort < 1 || numPort > 255 || speedInBaud <= 0) return INPUT_PARAMS_ERROR;
    B().com[numPort].bits = nbBit;
    B().com[numPort].parity = parity;
    return SUCCESS;
}

uint8_t Interface_Open(void *hCOM)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    Board &b = B();
    intptr_t n = (intptr_t)hCOM;
    if (is_dfu(b)) {
        if (n != 0 || !g_in_dfu) return NO_DFU_AVAILABLE;
        if (b.dfu_open) return DFU_ALREADY_OPENED;
        b.dfu_open = true;
        return SUCCESS;
    }
    if (n != b.board_com || n < 1 || n > 255) return CANT_OPEN_COM;
    if (b.com[n].open) return COM_ALREADY_OPENED;
    b.com[n].open = true;
    return SUCCESS;
}

// Closing the link resets the MCU, which comes back in its bootloader.
uint8_t Interface_Close(void *hCOM)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    Board &b = B();
    if (check_link(hCOM, false) != SUCCESS) return SUCCESS;
    if (is_dfu(b)) {
        b.dfu_open = false;
    } else {
        b.com[(intptr_t)hCOM].open = false;
    }
    system_reset(b);
    return SUCCESS;
}

int32_t Interface_is_Open(void *hCOM)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    return check_link(hCOM, false) == SUCCESS ? 1 : 0;
}

// Settings of the link itself (time-out, packet size, modem lines): the board only needs the
// link to be open; its memory answers at once and in any packet size.
uint8_t SetTimeOut(void *hCOM, uint32_t vms)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    (void)vms;
    return check_link(hCOM, false);
}

uint8_t SetPaketSize(void *hCOM, uint8_t WORD)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    (void)WORD;
    return check_link(hCOM, false);
}

uint8_t ATBL_SetRts(void *hCOM, uint8_t Val)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    (void)Val;
    return check_link(hCOM, false);
}

uint8_t ATBL_SetDtr(void *hCOM, uint8_t Val)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    (void)Val;
    return check_link(hCOM, false);
}

// The UART bootloader only synchronises on 8 data bits with even parity.
uint8_t ATBL_Init_BL(void *hCOM)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    Board &b = B();
    uint8_t r = check_link(hCOM, false);
    if (r != SUCCESS) return r;
    if (!b.in_bl) return CANT_INIT_BL;
    if (!is_dfu(b)) {
        const Port &p = b.com[(intptr_t)hCOM];
        if (p.bits != 8 || p.parity != 2) return CANT_INIT_BL;
    }
    return SUCCESS;
}

uint8_t ATBL_AT32ISP_TOOL(void *hCOM)
{
    LINK(hCOM);
    (void)b;
    return SUCCESS;
}

// Every command of the Commands struct is supported (1).
uint8_t ATBL_GET(void *hCOM, uint8_t *Version, int32_t *pCmds)
{
    LINK(hCOM);
    (void)b;
    *Version = BL_VERSION;
    for (int i = 0; i < 24; i++) pCmds[i] = 1;
    return SUCCESS;
}

uint8_t ATBL_GET_VER_ROPS(void *hCOM, uint8_t *Version, uint8_t *ROPEnabled, uint8_t *ROPDisabled)
{
    LINK(hCOM);
    (void)b;
    *Version = BL_VERSION;
    *ROPEnabled = 0;
    *ROPDisabled = 0;
    return SUCCESS;
}

uint8_t ATBL_GET_ID(void *hCOM, uint8_t *size, uint8_t *pID)
{
    LINK(hCOM);
    (void)b;
    *size = sizeof PID;
    if (pID) memcpy(pID, PID, sizeof PID);
    return SUCCESS;
}

uint8_t TARGET_GetFlashSize(void *hCOM, uint32_t Addr, int32_t *val)
{
    LINK(hCOM);
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    int lo = read_byte(b, Addr), hi = read_byte(b, Addr + 1);
    if (lo < 0 || hi < 0) return CMD_NOT_ALLOWED;
    *val = lo | (hi << 8);
    return SUCCESS;
}

uint8_t ATBL_UPLOAD(void *hCOM, uint32_t Address, uint8_t *pData, uint32_t Length)
{
    LINK(hCOM);
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    std::vector<uint8_t> buf(Length);
    for (uint32_t i = 0; i < Length; i++) {
        int v = read_byte(b, Address + i);
        if (v < 0) return CMD_NOT_ALLOWED;
        buf[i] = (uint8_t)v;
    }
    if (Length) memcpy(pData, buf.data(), Length);
    return SUCCESS;
}

// Programming can only clear bits, so data written over unerased flash comes out ANDed.
uint8_t ATBL_DNLOAD(void *hCOM, uint32_t Address, const uint8_t *pData, uint32_t Length, int bTruncateLeadFFForDnLoad)
{
    LINK(hCOM);
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    truncate_lead_ff(Address, pData, Length, bTruncateLeadFFForDnLoad);
    if (Length == 0) return SUCCESS;
    if (!in_one_memory(b, Address, Length)) return CMD_NOT_ALLOWED;
    for (uint32_t i = 0; i < Length; i++) {
        if (write_protected(b, sector_of(b, Address + i))) return CMD_NOT_ALLOWED;
    }
    if (sector_of(b, Address) >= (int)BANK3_INDEX && b.bank3_type != b.spim_chip) return SUCCESS;
    for (uint32_t i = 0; i < Length; i++) *cell(b, Address + i) &= pData[i];
    return SUCCESS;
}

// A mismatch, like a refused read, answers CMD_NOT_ALLOWED.
uint8_t ATBL_VERIFY(void *hCOM, uint32_t Address, const uint8_t *pData, uint32_t Length, int bTruncateLeadFFForDnLoad)
{
    LINK(hCOM);
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    truncate_lead_ff(Address, pData, Length, bTruncateLeadFFForDnLoad);
    for (uint32_t i = 0; i < Length; i++) {
        if (read_byte(b, Address + i) != pData[i]) return CMD_NOT_ALLOWED;
    }
    return SUCCESS;
}

/* NbSectors: 0xFFFF whole chip, 0xFFFE bank 1 (the internal flash), 0xFFFD bank 2 (none here),
   0xFFFC bank 3; otherwise the count of 2-byte little-endian sector indices in pSectors (internal
   sectors from 0, bank 3 pages from 0x8000). A protected sector refuses the whole erase. */
uint8_t ATBL_ERASE(void *hCOM, uint16_t NbSectors, const uint8_t *pSectors, uint32_t pageSize)
{
    LINK(hCOM);
    (void)pageSize;
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    std::vector<int> sectors;
    switch (NbSectors) {
    case 0xFFFF:
        add_internal(sectors);
        add_bank3(b, sectors);
        break;
    case 0xFFFE:
        add_internal(sectors);
        break;
    case 0xFFFD:
        return CMD_NOT_ALLOWED;
    case 0xFFFC:
        if (b.bank3.empty()) return CMD_NOT_ALLOWED;
        add_bank3(b, sectors);
        break;
    default:
        if (NbSectors == 0 || pSectors == nullptr) return INPUT_PARAMS_ERROR;
        for (int i = 0; i < NbSectors; i++) {
            int s = pSectors[2 * i] | (pSectors[2 * i + 1] << 8);
            bool ok = s < (int)SECTORS ||
                      (s >= (int)BANK3_INDEX && (uint32_t)(s - BANK3_INDEX) < b.bank3.size() / BANK3_PAGE);
            if (!ok) return CMD_NOT_ALLOWED;
            sectors.push_back(s);
        }
    }
    return erase_sectors(b, sectors);
}

// pSectors holds WRP bit numbers (0..31); each listed bit is cleared, protecting its sectors.
uint8_t ATBL_WRITE_PROTECT(void *hCOM, uint8_t NbSectors, const uint8_t *pSectors)
{
    LINK(hCOM);
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    for (int i = 0; i < NbSectors; i++) {
        if (pSectors[i] > 31) return INPUT_PARAMS_ERROR;
    }
    for (int i = 0; i < NbSectors; i++) b.ob[4 + pSectors[i] / 8] &= (uint8_t)~(1 << (pSectors[i] % 8));
    return SUCCESS;
}

uint8_t ATBL_WRITE_PERM_UNPROTECT(void *hCOM)
{
    LINK(hCOM);
    if (rdp_on(b)) return CMD_NOT_ALLOWED;
    memset(&b.ob[4], 0xFF, 4);
    return SUCCESS;
}

uint8_t ATBL_READOUT_PROTECT_LEVEL(void *hCOM, uint8_t Level)
{
    LINK(hCOM);
    if (Level != 1 && Level != 2) return INPUT_PARAMS_ERROR;
    if (b.ob[0] != RDP_LEVEL2) b.ob[0] = (Level == 2) ? RDP_LEVEL2 : 0xFF;
    return SUCCESS;
}

uint8_t ATBL_READOUT_PROTECT(void *hCOM)
{
    return ATBL_READOUT_PROTECT_LEVEL(hCOM, 1);
}

// Lifting read protection erases the whole internal flash; level 2 cannot be lifted.
uint8_t ATBL_READOUT_PERM_UNPROTECT(void *hCOM)
{
    LINK(hCOM);
    if (b.ob[0] == RDP_LEVEL2) return CMD_NOT_ALLOWED;
    memset(b.flash, 0xFF, sizeof b.flash);
    b.ob[0] = RDP_OFF;
    return SUCCESS;
}

uint8_t ATBL_GO(void *hCOM, uint32_t Address)
{
    LINK(hCOM);
    if (rdp_on(b) || sector_of(b, Address) < 0) return CMD_NOT_ALLOWED;
    b.in_bl = false;
    if (g_in_dfu) stub_board_set_dfu(0); // the user program runs: the keyboard leaves DFU mode
    return SUCCESS;
}

// Length counts option bytes (at most 24), at the option-byte address.
uint8_t TARGET_SetOptionBytes(void *hCOM, uint32_t Addr, const uint8_t *OptionBytes, int32_t Length)
{
    LINK(hCOM);
    if (rdp_on(b) || Addr != OB_ADDR) return CMD_NOT_ALLOWED;
    if (Length < 1 || Length > OB_COUNT) return INPUT_PARAMS_ERROR;
    memcpy(b.ob, OptionBytes, Length);
    return SUCCESS;
}

uint8_t TARGET_GetOptionBytes(void *hCOM, uint32_t Addr, uint8_t *OptionBytes, int32_t Length)
{
    LINK(hCOM);
    if (rdp_on(b) || Addr != OB_ADDR) return CMD_NOT_ALLOWED;
    if (Length < 1 || Length > OB_COUNT) return INPUT_PARAMS_ERROR;
    memcpy(OptionBytes, b.ob, Length);
    return SUCCESS;
}

// CRC of PageNum 2 KB pages from Address, written big-endian to pData.
uint8_t ATBL_GetFirmwareCRC(void *hCOM, uint32_t Address, uint16_t PageNum, uint8_t *pData)
{
    LINK(hCOM);
    uint32_t len = (uint32_t)PageNum * SECTOR_SIZE;
    if (len == 0 || !in_one_memory(b, Address, len)) return CMD_NOT_ALLOWED;
    uint32_t crc = crc32_words(cell(b, Address), len);
    for (int i = 0; i < 4; i++) pData[i] = (uint8_t)(crc >> (24 - 8 * i));
    return SUCCESS;
}

/* Bank 3: FlashSize bytes of external flash at 0x08400000, in whole 4 KB pages; its contents stay
   across re-enables. */
uint8_t ATBL_EnableBank3(void *hCOM, uint8_t FlashType, uint32_t FlashSize, uint32_t FlashDA)
{
    LINK(hCOM);
    if (FlashSize == 0 || FlashSize > BANK3_MAX) return INPUT_PARAMS_ERROR;
    b.bank3.resize((FlashSize + BANK3_PAGE - 1) / BANK3_PAGE * BANK3_PAGE, 0xFF);
    b.bank3_type = FlashType;
    b.bank3_da = FlashDA;
    return SUCCESS;
}

uint8_t ATBL_SPIMREMAP(void *hCOM, uint8_t Flag)
{
    LINK(hCOM);
    if (Flag > 1) return INPUT_PARAMS_ERROR;
    b.spim_remap = Flag;
    return SUCCESS;
}

uint8_t ATBL_ResetMCU(void *hCOM)
{
    LINK(hCOM);
    system_reset(b);
    return SUCCESS;
}

// The board is listed only while in DFU mode; its name is its UID in hex.
uint8_t ATBL_GetATDeviceList(uint8_t *num, uint16_t *vidlist, uint16_t *oidlist, char *seriallist)
{
    std::lock_guard<std::recursive_mutex> guard(lock());
    B();
    *num = 0;
    if (!g_in_dfu) return SUCCESS;
    vidlist[0] = USB_VID;
    oidlist[0] = USB_PID;
    memset(seriallist, 0, NAME_SLOT);
    for (size_t i = 0; i < sizeof UID; i++) snprintf(seriallist + 2 * i, 3, "%02X", UID[i]);
    *num = 1;
    return SUCCESS;
}

/* SLIB: pages StartPage..EndPage (code from StartPage, read-only data from StartDataPage). The
   password 0xFFFFFFFF (erased) is refused. */
uint8_t ATBL_EnableSlib(void *hCOM, uint32_t Password, uint16_t StartPage, uint16_t StartDataPage, uint16_t EndPage)
{
    LINK(hCOM);
    if (b.slib_on) return SLIB_HASBEEN_ENABLE_ERROR;
    if (StartPage >= SECTORS) return SLIB_STARTPAGE_ERROR;
    if (EndPage < StartPage || EndPage >= SECTORS) return SLIB_ENDPAGE_ERROR;
    if (StartDataPage < StartPage || StartDataPage > EndPage) return SLIB_STARTDATAPAGE_ERROR;
    if (Password == 0xFFFFFFFF) return SLIB_PASSWORD_ERROR;
    b.slib_on = true;
    b.slib_password = Password;
    b.slib_start = StartPage;
    b.slib_data = StartDataPage;
    b.slib_end = EndPage;
    b.slib_tries = SLIB_TRIES;
    return SUCCESS;
}

// A wrong password uses up one of the remaining tries; none left refuses every password.
uint8_t ATBL_DisableSlib(void *hCOM, uint32_t Password)
{
    LINK(hCOM);
    if (!b.slib_on) return CMD_NOT_ALLOWED;
    if (b.slib_tries == 0) return SLIB_DISABLE_PASSWORD_ERROR;
    if (Password != b.slib_password) {
        b.slib_tries--;
        return SLIB_DISABLE_PASSWORD_ERROR;
    }
    b.slib_on = b.slib_locked = false;
    b.slib_start = b.slib_data = b.slib_end = 0;
    return SUCCESS;
}

/* SlibStatus bit 3: enabled. PageStatus: start page in bits 0-10, start data page in bits 11-21,
   end page in bits 22-31. PasswordStatus: remaining tries in bits 16-24. */
uint8_t ATBL_GetSlibStatus(void *hCOM, uint32_t *SlibStatus, uint32_t *PageStatus, uint32_t *PasswordStatus)
{
    LINK(hCOM);
    *SlibStatus = b.slib_on ? 0x08 : 0;
    *PageStatus = b.slib_start | ((uint32_t)b.slib_data << 11) | ((uint32_t)b.slib_end << 22);
    *PasswordStatus = (uint32_t)b.slib_tries << 16;
    return SUCCESS;
}

} // extern "C"
