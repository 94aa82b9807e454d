// Stand-in for Files.dll, the firmware-image library that RenvaTix.Files (Files.cs) binds to.
// Working replacement: it reads and writes Intel HEX (.hex), Motorola S-record (.s19, .srec, .s)
// and raw binary (.bin) files by handing on to Debian's libsrecord. Only the entry points that
// CFiles, CProgramFile and COptionByteFile call are here.
// An image is a list of elements; each element is one contiguous run of data (address, length,
// data owned by the image). A binary file is placed at the flash base 0x08000000; saving an
// image as binary writes from its lowest address, with gaps filled with 0xFF.

#include <algorithm>
#include <cstdint>
#include <cstdio>
#include <cstring>
#include <string>
#include <vector>
#include <srecord/input/file/intel.h>
#include <srecord/input/file/binary.h>
#include <srecord/input/filter/offset.h>
#include <srecord/output/file/intel.h>
#include <srecord/output/file/binary.h>
#include <srecord/memory.h>
#include <srecord/memory/walker.h>
#include <srecord/quit/exception.h>
#include <srecord/record.h>

// Debian's libsrecord-dev ships the library's Motorola classes without their headers.
namespace srecord {
class input_file_motorola { public: static input_file::pointer create(const std::string &file_name); };
class output_file_motorola { public: static output::pointer create(const std::string &file_name); };
}

static const uint32_t FILES_NOERROR = 0x12340000;
static const uint32_t FILES_BADSUFFIX = 0x12346002;
static const uint32_t FILES_UNABLETOOPENFILE = 0x12346003;
static const uint32_t FILES_BADFORMAT = 0x12346005;
static const uint32_t FILES_BADPARAMETER = 0x12346008;
static const uint32_t FILES_UNEXPECTEDERROR = 0x1234600A;

static const unsigned long BIN_BASE = 0x08000000;

struct IMAGEELEMENT { uint32_t dwAddress; uint32_t dwDataLength; uint8_t *Data; };
struct Element { uint32_t address; std::vector<uint8_t> data; };
struct Image { std::vector<Element> elements; };

enum Format { F_NONE, F_HEX, F_S19, F_BIN };

static Format format_of(const std::string &path)
{
    size_t dot = path.rfind('.');
    if (dot == std::string::npos) return F_NONE;
    std::string ext = path.substr(dot + 1);
    for (char &c : ext) c = (char)tolower((unsigned char)c);
    if (ext == "hex") return F_HEX;
    if (ext == "s19" || ext == "srec" || ext == "s") return F_S19;
    if (ext == "bin") return F_BIN;
    return F_NONE;
}

// Collects the memory image into elements, joining runs that touch.
class collector : public srecord::memory_walker
{
public:
    explicit collector(Image *img) : img(img) {}
    void observe(unsigned long address, const void *data, int length) override
    {
        const uint8_t *p = (const uint8_t *)data;
        std::vector<Element> &els = img->elements;
        if (els.empty() || els.back().address + els.back().data.size() != address)
            els.push_back(Element{(uint32_t)address, {}});
        els.back().data.insert(els.back().data.end(), p, p + length);
    }
private:
    Image *img;
};

extern "C" uint32_t FILES_CreateImage(Image **pHandle, uint8_t)
{
    *pHandle = new Image();
    return FILES_NOERROR;
}

extern "C" uint32_t FILES_DestroyImage(Image **pHandle)
{
    delete *pHandle;
    *pHandle = nullptr;
    return FILES_NOERROR;
}

extern "C" uint32_t FILES_ImageFromFile(const char *path, Image **pImage, uint8_t)
{
    *pImage = nullptr;
    Format f = format_of(path);
    if (f == F_NONE) return FILES_BADSUFFIX;
    // libsrecord ends the process when it cannot open a file, so that is checked first.
    FILE *fp = fopen(path, "rb");
    if (!fp) return FILES_UNABLETOOPENFILE;
    fclose(fp);

    srecord::quit_exception quitter;
    Image *img = new Image();
    try {
        srecord::input::pointer in;
        if (f == F_HEX) in = srecord::input_file_intel::create(path);
        else if (f == F_S19) in = srecord::input_file_motorola::create(path);
        else in = srecord::input_file_binary::create(path);
        in->set_quit(quitter);
        if (f == F_BIN) {
            in = srecord::input_filter_offset::create(in, (long)BIN_BASE);
            in->set_quit(quitter);
        }
        srecord::memory mem;
        mem.reader(in, srecord::defcon_ignore, srecord::defcon_fatal_error);
        mem.walk(srecord::memory_walker::pointer(new collector(img)));
    } catch (...) {
        delete img;
        return FILES_BADFORMAT;
    }
    *pImage = img;
    return FILES_NOERROR;
}

extern "C" uint32_t FILES_ImageToFile(const char *path, Image *img)
{
    if (!img) return FILES_BADPARAMETER;
    Format f = format_of(path);
    if (f == F_NONE) return FILES_BADSUFFIX;
    FILE *fp = fopen(path, "wb");
    if (!fp) return FILES_UNABLETOOPENFILE;
    fclose(fp);

    try {
        srecord::output::pointer out;
        if (f == F_HEX) out = srecord::output_file_intel::create(path);
        else if (f == F_S19) out = srecord::output_file_motorola::create(path);
        else out = srecord::output_file_binary::create(path);
        if (f == F_BIN) {
            // One run from the lowest address to the end of the highest element.
            uint32_t lo = UINT32_MAX, hi = 0;
            for (const Element &e : img->elements) {
                lo = std::min(lo, e.address);
                hi = std::max(hi, (uint32_t)(e.address + e.data.size()));
            }
            if (lo < hi) {
                std::vector<uint8_t> run(hi - lo, 0xFF);
                for (const Element &e : img->elements)
                    std::copy(e.data.begin(), e.data.end(), run.begin() + (e.address - lo));
                out->write_data(0, run.data(), run.size());
            }
        } else {
            out->address_length_set(4);
            srecord::record header(srecord::record::type_header); // empty, no library banner
            out->write_header(&header);
            for (const Element &e : img->elements)
                out->write_data(e.address, e.data.data(), e.data.size());
        }
    } catch (...) {
        return FILES_UNEXPECTEDERROR;
    }
    return FILES_NOERROR;
}

extern "C" uint32_t FILES_GetImageNbElement(Image *img, uint32_t *pNbElements)
{
    if (!img) return FILES_BADPARAMETER;
    *pNbElements = (uint32_t)img->elements.size();
    return FILES_NOERROR;
}

// bInsert nonzero inserts a copy of the element at dwRank; zero replaces the element there.
extern "C" uint32_t FILES_SetImageElement(Image *img, uint32_t dwRank, int32_t bInsert, IMAGEELEMENT element)
{
    if (!img || dwRank > img->elements.size() || (!bInsert && dwRank == img->elements.size()))
        return FILES_BADPARAMETER;
    // The source may be the element's own data, so it is copied out first.
    Element e{element.dwAddress, std::vector<uint8_t>(element.Data, element.Data + element.dwDataLength)};
    if (bInsert) {
        img->elements.insert(img->elements.begin() + dwRank, std::move(e));
    } else {
        Element &old = img->elements[dwRank];
        old.address = e.address;
        if (old.data.size() == e.data.size())
            std::copy(e.data.begin(), e.data.end(), old.data.begin()); // keeps Data pointers valid
        else
            old.data = std::move(e.data);
    }
    return FILES_NOERROR;
}

extern "C" uint32_t FILES_GetImageElement(Image *img, uint32_t dwRank, IMAGEELEMENT *pElement)
{
    if (!img || dwRank >= img->elements.size()) return FILES_BADPARAMETER;
    Element &e = img->elements[dwRank];
    pElement->dwAddress = e.address;
    pElement->dwDataLength = (uint32_t)e.data.size();
    pElement->Data = e.data.data();
    return FILES_NOERROR;
}
