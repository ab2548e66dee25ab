/*
 * Stand-in for the Windows system DLLs (kernel32, user32, advapi32, iphlpapi, msvcrt) that the
 * programs call through DllImport. Built by the build with gcc into out/Bin/Service/libniwwin32.so;
 * each assembly's Mono .config maps the Windows DLL names to it (<dllmap>).
 * Only the functions that are called. Real work where Linux has it (tick count, INI files);
 * calls that would change this machine change nothing and report success.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

/* ---------------------------------------------------------------- kernel32: tick count */

/* Milliseconds since the system started, wrapping at 2^32 like Windows. */
uint32_t GetTickCount(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (uint32_t)((uint64_t)ts.tv_sec * 1000u + (uint64_t)ts.tv_nsec / 1000000u);
}

/* ---------------------------------------------------------------- kernel32: INI profile files */

/* Windows paths as the callers write them: backslashes become slashes. */
static char *unix_path(const char *path)
{
    char *p = strdup(path ? path : ""), *c;
    for (c = p; *c; c++)
        if (*c == '\\') *c = '/';
    return p;
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    long n;
    char *buf;
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    n = ftell(f);
    fseek(f, 0, SEEK_SET);
    buf = malloc(n + 1);
    n = (long)fread(buf, 1, n, f);
    buf[n] = 0;
    fclose(f);
    return buf;
}

/* Copies s[0..n) without surrounding blanks into a new string. */
static char *trimmed(const char *s, size_t n)
{
    char *r;
    while (n && isspace((unsigned char)*s)) { s++; n--; }
    while (n && isspace((unsigned char)s[n - 1])) n--;
    r = malloc(n + 1);
    memcpy(r, s, n);
    r[n] = 0;
    return r;
}

static int same_name(const char *a, const char *b)
{
    char *ta = trimmed(a, strlen(a)), *tb = trimmed(b, strlen(b));
    int r = strcasecmp(ta, tb) == 0;
    free(ta); free(tb);
    return r;
}

/* One line of an INI file: a section header, a key=value pair, or other text. */
typedef struct { const char *start; size_t len; } line_t;

static const char *next_line(const char *p, line_t *ln)
{
    const char *e = p;
    while (*e && *e != '\n') e++;
    ln->start = p;
    ln->len = (size_t)(e - p);
    if (ln->len && p[ln->len - 1] == '\r') ln->len--;
    return *e ? e + 1 : e;
}

/* Returns the section name (malloc'd) if the line is "[name]", else NULL. */
static char *section_of(const line_t *ln)
{
    char *t = trimmed(ln->start, ln->len), *r = NULL;
    size_t n = strlen(t);
    if (n >= 2 && t[0] == '[' && t[n - 1] == ']') r = trimmed(t + 1, n - 2);
    free(t);
    return r;
}

/* Splits "key=value"; returns 0 for lines without '=' or comments. */
static int key_value(const line_t *ln, char **key, char **val)
{
    const char *eq = memchr(ln->start, '=', ln->len);
    if (!eq || ln->start[0] == ';') return 0;
    *key = trimmed(ln->start, (size_t)(eq - ln->start));
    *val = trimmed(eq + 1, ln->len - (size_t)(eq + 1 - ln->start));
    return 1;
}

static uint32_t copy_out(const char *src, char *out, uint32_t size)
{
    uint32_t n = (uint32_t)strlen(src);
    if (!out || size == 0) return 0;
    if (n > size - 1) n = size - 1;
    memcpy(out, src, n);
    out[n] = 0;
    return n;
}

/* Reads key from [section]; def when absent. Surrounding quotes of the value are removed. */
uint32_t GetPrivateProfileString(const char *section, const char *key, const char *def,
                                 char *out, uint32_t size, const char *file)
{
    char *path = unix_path(file), *text = read_file(path), *cur = NULL, *found = NULL;
    const char *p;
    line_t ln;
    uint32_t n;
    free(path);
    if (text && section && key) {
        for (p = text; *p && !found; ) {
            char *sec, *k, *v;
            p = next_line(p, &ln);
            if ((sec = section_of(&ln))) { free(cur); cur = sec; continue; }
            if (cur && same_name(cur, section) && key_value(&ln, &k, &v)) {
                if (same_name(k, key)) found = v; else free(v);
                free(k);
            }
        }
    }
    if (found) {
        size_t l = strlen(found);
        if (l >= 2 && (found[0] == '"' || found[0] == '\'') && found[l - 1] == found[0]) {
            memmove(found, found + 1, l - 2);
            found[l - 2] = 0;
        }
        n = copy_out(found, out, size);
    } else {
        char *d = trimmed(def ? def : "", strlen(def ? def : ""));
        n = copy_out(d, out, size);
        free(d);
    }
    free(found); free(cur); free(text);
    return n;
}
uint32_t GetPrivateProfileStringA(const char *s, const char *k, const char *d, char *o, uint32_t n, const char *f)
{ return GetPrivateProfileString(s, k, d, o, n, f); }

/* Writes key=value into [section] (creating file, section or key as needed); a NULL value deletes
 * the key, a NULL key deletes the section. The file is replaced in one rename. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *path = unix_path(file), *text, *tmp, *cur = NULL;
    const char *p;
    line_t ln;
    FILE *f;
    int in_sec = 0, done = 0, seen_sec = 0;
    if (!section) { free(path); return 0; }
    text = read_file(path);
    tmp = malloc(strlen(path) + 32);
    sprintf(tmp, "%s.%d.tmp", path, (int)getpid());
    f = fopen(tmp, "wb");
    if (!f) { free(text); free(tmp); free(path); return 0; }
    for (p = text ? text : ""; *p; ) {
        char *sec, *k, *v;
        p = next_line(p, &ln);
        if ((sec = section_of(&ln))) {
            if (in_sec && !done && key && value) { fprintf(f, "%s=%s\n", key, value); done = 1; }
            free(cur); cur = sec;
            in_sec = same_name(cur, section);
            if (in_sec) seen_sec = 1;
            if (in_sec && !key) continue;
        } else if (in_sec) {
            if (!key) continue;
            if (key_value(&ln, &k, &v)) {
                int match = same_name(k, key);
                free(k); free(v);
                if (match) {
                    if (value && !done) fprintf(f, "%s=%s\n", key, value);
                    done = 1;
                    continue;
                }
            }
        }
        fwrite(ln.start, 1, ln.len, f);
        fputs("\n", f);
    }
    if (!done && key && value) {
        if (!in_sec) fprintf(f, "%s[%s]\n", seen_sec || !text || !*text ? "" : "\n", section);
        fprintf(f, "%s=%s\n", key, value);
    }
    fclose(f);
    rename(tmp, path);
    free(cur); free(text); free(tmp); free(path);
    return 1;
}
long WritePrivateProfileStringA(const char *s, const char *k, const char *v, const char *f)
{ return WritePrivateProfileString(s, k, v, f); }

/* ---------------------------------------------------------------- user32: windows */

/* There are no top-level windows here: no window of that class/title is found. */
void *FindWindow(const char *cls, const char *title) { (void)cls; (void)title; return NULL; }
void *FindWindowA(const char *cls, const char *title) { return FindWindow(cls, title); }

/* ---------------------------------------------------------------- user32: hooks (033 SyvaVik) */

/* Windows hooks (SetWindowsHookEx): the hook is recorded and can be removed again, but no Windows
 * window messages or dialogs exist here (Mono's forms and message boxes are its own), so nothing
 * ever calls a hook procedure. */
#define NIW_MAX_HOOKS 16
static void *niw_hooks[NIW_MAX_HOOKS];

int SetWindowsHookEx(int idHook, void *lpfn, void *hInstance, int threadId)
{
    int i;
    (void)idHook; (void)hInstance; (void)threadId;
    for (i = 0; i < NIW_MAX_HOOKS; i++)
        if (!niw_hooks[i]) { niw_hooks[i] = lpfn; return i + 1; }
    return 0;
}

int UnhookWindowsHookEx(int hhk)
{
    if (hhk < 1 || hhk > NIW_MAX_HOOKS || !niw_hooks[hhk - 1]) return 0;
    niw_hooks[hhk - 1] = NULL;
    return 1;
}

/* No further hook in the chain: the result of the chain is 0. */
int CallNextHookEx(int hhk, int nCode, void *wParam, void *lParam)
{
    (void)hhk; (void)nCode; (void)wParam; (void)lParam;
    return 0;
}

/* ---------------------------------------------------------------- services, devices, clock (031, 019) */

/* The service control handler and device notifications (031 OnStart): registered, but no
 * notification ever arrives here; the handles are dummies that report success. */
void *RegisterServiceCtrlHandlerEx(const char *name, void *handler, void *context)
{
    (void)name; (void)handler; (void)context;
    return (void *)1;
}

void *RegisterDeviceNotification(void *recipient, void *filter, int flags)
{
    (void)recipient; (void)filter; (void)flags;
    return (void *)1;
}

void *UnregisterDeviceNotification(void *handle) { (void)handle; return (void *)1; }

int CloseHandle(void *handle) { (void)handle; return 1; }

/* Setting the clock (019's NTP client) never changes this machine's clock: it reports success. */
int SetLocalTime(const void *systemTime) { (void)systemTime; return 1; }

/* ---------------------------------------------------------------- msvcrt: C runtime time zone */
/* 016 ResponseManager (login answer): the local zone as the C runtime sees it. _timezone is the
 * seconds west of UTC and _daylight 1 when the zone has a summer time, as on Windows (POSIX tzset
 * fills the same two values). */

static int niw_timezone;
static int niw_daylight;

void _tzset(void)
{
    tzset();
    niw_timezone = (int)timezone;
    niw_daylight = daylight ? 1 : 0;
}

int64_t _time64(int64_t *timer)
{
    int64_t now = (int64_t)time(NULL);
    if (timer) *timer = now;
    return now;
}

int *__p__timezone(void) { return &niw_timezone; }
int *__p__daylight(void) { return &niw_daylight; }

/* ---------------------------------------------------------------- iphlpapi: network adapters (004 _SystemInfo, 034) */
/* GetAdaptersInfo: the machine's real network cards from getifaddrs (loopback left out, as
 * Windows leaves it out): name, MAC, first IPv4 address and mask, default gateway from
 * /proc/net/route. Ethernet-type cards get the Windows type 6. The record is laid out as
 * 004's IP_ADAPTER_INFO marshals under 64-bit Mono (696 bytes). */
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <netpacket/packet.h>

typedef struct niw_ip_addr_string {
    struct niw_ip_addr_string *Next;
    char IpAddress[16];
    char IpMask[16];
    int32_t Context;
} niw_ip_addr_string;

typedef struct niw_ip_adapter_info {
    struct niw_ip_adapter_info *Next;
    int32_t ComboIndex;
    char AdapterName[260];
    char Description[132];
    uint32_t AddressLength;
    uint8_t Address[8];
    int32_t Index;
    uint32_t Type;
    uint32_t DhcpEnabled;
    niw_ip_addr_string *CurrentIpAddress;
    niw_ip_addr_string IpAddressList;
    niw_ip_addr_string GatewayList;
    niw_ip_addr_string DhcpServer;
    int32_t HaveWins;
    niw_ip_addr_string PrimaryWinsServer;
    niw_ip_addr_string SecondaryWinsServer;
    int32_t LeaseObtained;
    int32_t LeaseExpires;
} niw_ip_adapter_info;

#define NIW_MAX_ADAPTERS 32

static void niw_gateway(const char *ifname, char *out)
{
    FILE *f = fopen("/proc/net/route", "r");
    char line[256], name[64];
    unsigned long dest, gw;
    strcpy(out, "0.0.0.0");
    if (!f) return;
    while (fgets(line, sizeof line, f))
        if (sscanf(line, "%63s %lx %lx", name, &dest, &gw) == 3 && dest == 0 && strcmp(name, ifname) == 0) {
            struct in_addr a; a.s_addr = (uint32_t)gw;
            inet_ntop(AF_INET, &a, out, 16);
            break;
        }
    fclose(f);
}

int GetAdaptersInfo(niw_ip_adapter_info *info, uint32_t *size)
{
    struct ifaddrs *list, *ifa;
    niw_ip_adapter_info found[NIW_MAX_ADAPTERS];
    int n = 0, i;
    if (!size || getifaddrs(&list) != 0) return 87;          /* ERROR_INVALID_PARAMETER */
    memset(found, 0, sizeof found);
    for (ifa = list; ifa; ifa = ifa->ifa_next) {              /* one record per card, with its MAC */
        if (!ifa->ifa_addr || ifa->ifa_addr->sa_family != AF_PACKET || (ifa->ifa_flags & IFF_LOOPBACK) || n == NIW_MAX_ADAPTERS)
            continue;
        struct sockaddr_ll *ll = (struct sockaddr_ll *)ifa->ifa_addr;
        niw_ip_adapter_info *a = &found[n++];
        snprintf(a->AdapterName, sizeof a->AdapterName, "%s", ifa->ifa_name);
        snprintf(a->Description, sizeof a->Description, "%s", ifa->ifa_name);
        a->AddressLength = ll->sll_halen > 8 ? 8 : ll->sll_halen;
        memcpy(a->Address, ll->sll_addr, a->AddressLength);
        a->Index = a->ComboIndex = (int32_t)if_nametoindex(ifa->ifa_name);
        a->Type = ll->sll_hatype == 1 ? 6 : 1;                /* ARPHRD_ETHER -> MIB_IF_TYPE_ETHERNET */
        strcpy(a->IpAddressList.IpAddress, "0.0.0.0");
        strcpy(a->IpAddressList.IpMask, "0.0.0.0");
        niw_gateway(ifa->ifa_name, a->GatewayList.IpAddress);
    }
    for (ifa = list; ifa; ifa = ifa->ifa_next) {              /* the first IPv4 address of each */
        if (!ifa->ifa_addr || ifa->ifa_addr->sa_family != AF_INET) continue;
        for (i = 0; i < n; i++)
            if (strcmp(found[i].AdapterName, ifa->ifa_name) == 0 && strcmp(found[i].IpAddressList.IpAddress, "0.0.0.0") == 0) {
                inet_ntop(AF_INET, &((struct sockaddr_in *)ifa->ifa_addr)->sin_addr, found[i].IpAddressList.IpAddress, 16);
                if (ifa->ifa_netmask)
                    inet_ntop(AF_INET, &((struct sockaddr_in *)ifa->ifa_netmask)->sin_addr, found[i].IpAddressList.IpMask, 16);
            }
    }
    freeifaddrs(list);
    if (n == 0) return 232;                                   /* ERROR_NO_DATA */
    if (!info || *size < n * sizeof(niw_ip_adapter_info)) {
        *size = (uint32_t)(n * sizeof(niw_ip_adapter_info));
        return 111;                                           /* ERROR_BUFFER_OVERFLOW */
    }
    for (i = 0; i < n; i++) {
        info[i] = found[i];
        info[i].Next = i + 1 < n ? &info[i + 1] : NULL;
    }
    return 0;
}
