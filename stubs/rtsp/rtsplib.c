/* Stand-in for the native rtspLib.dll that 038 DllRtspMan calls (mapped by a Mono dllmap, see rtsp.targets):
 * RTSP_ServerInit, RTSP_StartServer, RTSP_StopServer, RTSP_OnResponse, RTSP_ReturnMediaID.
 * A small RTSP/1.0 server on 127.0.0.1:<port> that handles only what drives 038's callbacks:
 *   OPTIONS; DESCRIBE with Digest login (no or stale Authorization: 401 with a challenge; else
 *     "CLIENT_LOGIN,<session>,<cseq>,<user>,<realm>,<nonce>,DESCRIBE,<uri>,<response>" to the request callback,
 *     then the answer given through RTSP_OnResponse: 200 with an SDP, 401, 403 ...);
 *   SETUP (RTP over the RTSP connection only: Transport RTP/AVP/TCP;interleaved=a-b, else 461);
 *   PLAY: "MEDIA_OPEN,<cameraIndex.profile>,<serverMID>,<session>,<cseq>,LIVE" or
 *     "...,PLAYBACK,<start>,<end>,<overlap>,<speed>" (Range: clock=<start>-<end>, Scale: <speed>, overlap=<n> in
 *     the URL), answered with what RTSP_OnResponse gives;
 *   TEARDOWN (and a closed connection): the event callback with the serverMID (038 closes the media).
 * URL: rtsp://127.0.0.1:<port>/<cameraIndex>[.<profile>][/playback][?overlap=<n>][/trackID=<n>].
 * RTSP_ReturnMediaID sends one frame to the client playing that serverMID (a frame given between PLAY's media open
 * and its reply waits for the reply) as RTP packets (payload at most
 * 1400 bytes, marker bit on the last packet of a frame; video payload type 96, 90 kHz; audio G.711 mu-law,
 * payload type 0, 8 kHz) interleaved on the RTSP connection ('$', channel, 16-bit length). The frame
 * bytes are split as they are (no codec-specific packetization). Returns 038's RTSP_CODE: 0 sent,
 * 1 no such playing session/track, 2 the client does not take the data, 3 a codec it cannot carry. */
#define _GNU_SOURCE
#include <arpa/inet.h>
#include <netinet/in.h>
#include <netinet/tcp.h>
#include <poll.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/socket.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

typedef int (*cb_media_id_t)(const char *sUrlSuffix, const char *sServerMID, const char *sSessionID, const char *sStreamType);
typedef int (*cb_event_t)(const char *sServerMID, void *nParam, void *nParam2);
typedef int (*cb_uid_t)(void *nUID);
typedef int (*cb_request_t)(const char *sParam);

enum { ERR_SUCCESS = 0, ERR_NO_FRAME = 1, ERR_BUFFER_OVERFLOW = 2, ERR_INVALID_CODEC = 3 };

/* CommonLib.CODEC_TYPE values */
#define CODEC_JPEG 1
#define CODEC_MJPEG 2
#define CODEC_MPEG 3
#define CODEC_MPEG_ASP 4
#define CODEC_H264 7
#define CODEC_G711_IPCAM 0x1004

#define MAX_CONN 64
#define RESPONSE_WAIT_SEC 15
#define RTP_MAX_PAYLOAD 1400

typedef struct {
    int used, fd, closing, refs;
    pthread_t thread;
    pthread_mutex_t send_lock;
    char session[32], mid[32], nonce[40];
    int authed, media_open, playing;
    int vch, ach;              /* interleaved RTP channels, -1 when not set up */
    uint16_t vseq, aseq;
    uint32_t ssrc;
    char codec[32];            /* video codec name from the login answer */
    /* the answer RTSP_OnResponse gives for the request in progress */
    char want_cseq[16];
    int waiting, resp_ready;
    char resp_cmd[64], resp_msg[512];
} conn_t;

static cb_media_id_t g_cbMediaID;
static cb_event_t g_cbEvent;
static cb_uid_t g_cbUID;
static cb_request_t g_cbRequest;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t g_cond = PTHREAD_COND_INITIALIZER;
static conn_t g_conn[MAX_CONN];
static int g_listen = -1;
static unsigned g_gen;
static unsigned g_next_id;

int RTSP_ServerInit(cb_media_id_t pCbFunc, cb_event_t pCbFunc2, cb_uid_t pCbFunc3, cb_request_t pCbFunc4)
{
    g_cbMediaID = pCbFunc;
    g_cbEvent = pCbFunc2;
    g_cbUID = pCbFunc3;
    g_cbRequest = pCbFunc4;
    return 0;
}

static int send_all(int fd, const char *p, size_t n)
{
    while (n > 0) {
        ssize_t r = send(fd, p, n, MSG_NOSIGNAL);
        if (r <= 0) return -1;
        p += r;
        n -= (size_t)r;
    }
    return 0;
}

static void send_text(conn_t *c, const char *text)
{
    pthread_mutex_lock(&c->send_lock);
    send_all(c->fd, text, strlen(text));
    pthread_mutex_unlock(&c->send_lock);
}

/* value of a header (case-insensitive name), copied to out; 0 when absent */
static int get_header(const char *req, const char *name, char *out, size_t outlen)
{
    size_t nl = strlen(name);
    const char *p = strstr(req, "\r\n");
    while (p && p[2] != '\r') {
        p += 2;
        if (strncasecmp(p, name, nl) == 0 && p[nl] == ':') {
            const char *v = p + nl + 1, *e;
            while (*v == ' ') v++;
            e = strstr(v, "\r\n");
            if (!e) e = v + strlen(v);
            if ((size_t)(e - v) >= outlen) e = v + outlen - 1;
            memcpy(out, v, e - v);
            out[e - v] = 0;
            return 1;
        }
        p = strstr(p, "\r\n");
    }
    return 0;
}

/* one parameter of a Digest Authorization header */
static int digest_param(const char *auth, const char *key, char *out, size_t outlen)
{
    size_t kl = strlen(key);
    const char *p = auth;
    while ((p = strcasestr(p, key)) != NULL) {
        if ((p == auth || p[-1] == ' ' || p[-1] == ',') && p[kl] == '=') {
            const char *v = p + kl + 1, *e;
            if (*v == '"') { v++; e = strchr(v, '"'); } else { e = v + strcspn(v, ", "); }
            if (!e) return 0;
            if ((size_t)(e - v) >= outlen) return 0;
            memcpy(out, v, e - v);
            out[e - v] = 0;
            return 1;
        }
        p += kl;
    }
    return 0;
}

/* "<cameraIndex>.<profile>" from rtsp://host:port/<suffix>/... */
static void url_suffix(const char *url, char *out, size_t outlen)
{
    const char *p = strstr(url, "://");
    size_t n;
    out[0] = 0;
    if (!p) return;
    p = strchr(p + 3, '/');
    if (!p) return;
    p++;
    n = strcspn(p, "/?");
    if (n >= outlen) n = outlen - 1;
    memcpy(out, p, n);
    out[n] = 0;
}

static int is_ok(const char *msg)
{
    static const char *ok[] = { "NOERR", "SUCCESS", "RES_OK", "RES_SUCCESS", "ACK", "NONE", "NONE_RES", NULL };
    size_t n = strcspn(msg, ",");
    for (int i = 0; ok[i]; i++)
        if (strlen(ok[i]) == n && strncmp(msg, ok[i], n) == 0) return 1;
    return 0;
}

/* RTSP status for a failed answer */
static int fail_status(const char *msg, int login)
{
    char code[128];
    size_t n = strcspn(msg, ",");
    if (n >= sizeof(code)) n = sizeof(code) - 1;
    memcpy(code, msg, n);
    code[n] = 0;
    if (strstr(code, "FORBIDDEN") || strstr(code, "NOT_CAM_AUTHORIZED")) return 403;
    if (strstr(code, "NOT_FOUND")) return 404;
    if (strstr(code, "BANDWIDTH")) return 453;
    return login ? 401 : 503;
}

static const char *reason(int status)
{
    switch (status) {
    case 200: return "OK";
    case 400: return "Bad Request";
    case 401: return "Unauthorized";
    case 403: return "Forbidden";
    case 404: return "Not Found";
    case 453: return "Not Enough Bandwidth";
    case 454: return "Session Not Found";
    case 455: return "Method Not Valid in This State";
    case 461: return "Unsupported Transport";
    case 501: return "Not Implemented";
    default: return "Service Unavailable";
    }
}

static void reply(conn_t *c, int status, const char *cseq, const char *extra, const char *body)
{
    char buf[4096];
    int n = snprintf(buf, sizeof(buf), "RTSP/1.0 %d %s\r\nCSeq: %s\r\n%s", status, reason(status), cseq, extra ? extra : "");
    if (body)
        n += snprintf(buf + n, sizeof(buf) - n, "Content-Type: application/sdp\r\nContent-Length: %zu\r\n\r\n%s", strlen(body), body);
    else
        n += snprintf(buf + n, sizeof(buf) - n, "\r\n");
    send_text(c, buf);
}

static void challenge(conn_t *c, const char *cseq)
{
    char extra[256];
    snprintf(c->nonce, sizeof(c->nonce), "%08x%08x%08x%08x", (unsigned)rand(), (unsigned)rand(), (unsigned)time(NULL), g_next_id);
    snprintf(extra, sizeof(extra), "WWW-Authenticate: Digest realm=\"RtspServer\", nonce=\"%s\"\r\n", c->nonce);
    reply(c, 401, cseq, extra, NULL);
}

/* hands sParam to the request callback and waits for RTSP_OnResponse for this session; 0 on timeout */
static int request_and_wait(conn_t *c, const char *cseq, const char *sParam)
{
    struct timespec until;
    int got;
    pthread_mutex_lock(&g_lock);
    snprintf(c->want_cseq, sizeof(c->want_cseq), "%s", cseq);
    c->resp_ready = 0;
    c->waiting = 1;
    pthread_mutex_unlock(&g_lock);

    if (g_cbRequest) g_cbRequest(sParam);

    clock_gettime(CLOCK_REALTIME, &until);
    until.tv_sec += RESPONSE_WAIT_SEC;
    pthread_mutex_lock(&g_lock);
    while (!c->resp_ready && !c->closing)
        if (pthread_cond_timedwait(&g_cond, &g_lock, &until) != 0) break;
    got = c->resp_ready;
    c->waiting = 0;
    pthread_mutex_unlock(&g_lock);
    return got;
}

static void do_describe(conn_t *c, const char *req, const char *url, const char *cseq)
{
    char auth[1024], user[128], realm[128], nonce[64], uri[512], resp[64], param[2048], sdp[1024];
    const char *codec, *sdpcodec;
    if (!get_header(req, "Authorization", auth, sizeof(auth)) || strncasecmp(auth, "Digest ", 7) != 0 ||
        !digest_param(auth, "username", user, sizeof(user)) || !digest_param(auth, "realm", realm, sizeof(realm)) ||
        !digest_param(auth, "nonce", nonce, sizeof(nonce)) || !digest_param(auth, "uri", uri, sizeof(uri)) ||
        !digest_param(auth, "response", resp, sizeof(resp)) || c->nonce[0] == 0 || strcmp(nonce, c->nonce) != 0) {
        challenge(c, cseq);
        return;
    }
    snprintf(param, sizeof(param), "CLIENT_LOGIN,%s,%s,%s,%s,%s,DESCRIBE,%s,%s", c->session, cseq, user, realm, nonce, uri, resp);
    if (!request_and_wait(c, cseq, param)) {
        reply(c, 503, cseq, NULL, NULL);
        return;
    }
    if (!is_ok(c->resp_msg)) {
        int st = fail_status(c->resp_msg, 1);
        if (st == 401) challenge(c, cseq); else reply(c, st, cseq, NULL, NULL);
        return;
    }
    c->authed = 1;
    /* "<res>,<codec>,W:<w>,H:<h>" */
    codec = strchr(c->resp_msg, ',');
    c->codec[0] = 0;
    if (codec) {
        size_t n = strcspn(codec + 1, ",");
        if (n >= sizeof(c->codec)) n = sizeof(c->codec) - 1;
        memcpy(c->codec, codec + 1, n);
        c->codec[n] = 0;
    }
    sdpcodec = "H264";
    if (strstr(c->codec, "JPEG")) sdpcodec = "JPEG";
    else if (strstr(c->codec, "MPEG")) sdpcodec = "MP4V-ES";
    snprintf(sdp, sizeof(sdp),
             "v=0\r\no=- %s 1 IN IP4 127.0.0.1\r\ns=%s\r\nc=IN IP4 0.0.0.0\r\nt=0 0\r\n"
             "m=video 0 RTP/AVP 96\r\na=rtpmap:96 %s/90000\r\na=control:trackID=0\r\n"
             "m=audio 0 RTP/AVP 0\r\na=rtpmap:0 PCMU/8000\r\na=control:trackID=1\r\n",
             c->session, url, sdpcodec);
    {
        char extra[600];
        snprintf(extra, sizeof(extra), "Content-Base: %s/\r\n", url);
        reply(c, 200, cseq, extra, sdp);
    }
}

static void do_setup(conn_t *c, const char *req, const char *url, const char *cseq)
{
    char tr[256], extra[512];
    const char *il;
    int a, b, track;
    if (!c->authed) { challenge(c, cseq); return; }
    if (!get_header(req, "Transport", tr, sizeof(tr)) || !strstr(tr, "RTP/AVP/TCP") || !(il = strstr(tr, "interleaved=")) ||
        sscanf(il + 12, "%d-%d", &a, &b) != 2) {
        reply(c, 461, cseq, NULL, NULL);
        return;
    }
    track = strstr(url, "trackID=1") ? 1 : 0;
    if (track == 1) c->ach = a; else c->vch = a;
    snprintf(extra, sizeof(extra), "Session: %s;timeout=60\r\nTransport: RTP/AVP/TCP;unicast;interleaved=%d-%d;ssrc=%08X\r\n", c->session, a, b, c->ssrc);
    reply(c, 200, cseq, extra, NULL);
}

static void do_play(conn_t *c, const char *req, const char *url, const char *cseq)
{
    char suffix[64], range[128], scale[32], param[1024], extra[256], start[40] = "", end[40] = "";
    const char *p;
    int overlap = 0, speed = 1;
    if (!c->authed) { challenge(c, cseq); return; }
    if (c->vch < 0 && c->ach < 0) { reply(c, 455, cseq, NULL, NULL); return; }
    url_suffix(url, suffix, sizeof(suffix));
    if (strcasestr(url, "playback")) {
        if (get_header(req, "Range", range, sizeof(range)) && (p = strstr(range, "clock=")) != NULL) {
            p += 6;
            sscanf(p, "%39[^-]-%39s", start, end);
        }
        if (get_header(req, "Scale", scale, sizeof(scale))) speed = atoi(scale);
        if ((p = strstr(url, "overlap=")) != NULL) overlap = atoi(p + 8);
        snprintf(param, sizeof(param), "MEDIA_OPEN,%s,%s,%s,%s,PLAYBACK,%s,%s,%d,%d", suffix, c->mid, c->session, cseq, start, end, overlap, speed);
    } else {
        snprintf(param, sizeof(param), "MEDIA_OPEN,%s,%s,%s,%s,LIVE", suffix, c->mid, c->session, cseq);
    }
    pthread_mutex_lock(&g_lock);
    c->media_open = 1;
    pthread_mutex_unlock(&g_lock);
    if (!request_and_wait(c, cseq, param)) { reply(c, 503, cseq, NULL, NULL); return; }
    if (!is_ok(c->resp_msg)) { reply(c, fail_status(c->resp_msg, 0), cseq, NULL, NULL); return; }
    snprintf(extra, sizeof(extra), "Session: %s\r\nRange: npt=0.000-\r\n", c->session);
    reply(c, 200, cseq, extra, NULL);
    pthread_mutex_lock(&g_lock);
    c->playing = 1;
    pthread_cond_broadcast(&g_cond);
    pthread_mutex_unlock(&g_lock);
}

static void close_media(conn_t *c)
{
    pthread_mutex_lock(&g_lock);
    c->playing = 0;
    pthread_mutex_unlock(&g_lock);
    if (c->media_open) {
        c->media_open = 0;
        if (g_cbEvent) g_cbEvent(c->mid, NULL, NULL);
    }
}

/* one complete request (headers end at "\r\n\r\n"); returns 0 to close the connection */
static int handle_request(conn_t *c, char *req)
{
    char method[32], url[512], cseq[16] = "0";
    if (sscanf(req, "%31s %511s", method, url) != 2) return 0;
    get_header(req, "CSeq", cseq, sizeof(cseq));
    if (strcmp(method, "OPTIONS") == 0)
        reply(c, 200, cseq, "Public: OPTIONS, DESCRIBE, SETUP, PLAY, TEARDOWN, GET_PARAMETER\r\n", NULL);
    else if (strcmp(method, "DESCRIBE") == 0)
        do_describe(c, req, url, cseq);
    else if (strcmp(method, "SETUP") == 0)
        do_setup(c, req, url, cseq);
    else if (strcmp(method, "PLAY") == 0)
        do_play(c, req, url, cseq);
    else if (strcmp(method, "GET_PARAMETER") == 0) {
        char extra[64];
        snprintf(extra, sizeof(extra), "Session: %s\r\n", c->session);
        reply(c, 200, cseq, extra, NULL);
    } else if (strcmp(method, "TEARDOWN") == 0) {
        char extra[64];
        close_media(c);
        snprintf(extra, sizeof(extra), "Session: %s\r\n", c->session);
        reply(c, 200, cseq, extra, NULL);
        return 0;
    } else
        reply(c, 501, cseq, NULL, NULL);
    return 1;
}

static void *conn_main(void *arg)
{
    conn_t *c = (conn_t *)arg;
    char buf[16384];
    size_t len = 0;
    int run = 1;
    while (run) {
        ssize_t r = recv(c->fd, buf + len, sizeof(buf) - 1 - len, 0);
        if (r <= 0) break;
        len += (size_t)r;
        buf[len] = 0;
        for (;;) {
            char *end;
            size_t used, body = 0;
            char cl[16];
            if (len >= 1 && buf[0] == '$') {                    /* interleaved data from the client (RTCP) */
                size_t n;
                if (len < 4) break;
                n = 4 + (((unsigned char)buf[2] << 8) | (unsigned char)buf[3]);
                if (len < n) break;
                memmove(buf, buf + n, len - n);
                len -= n;
                buf[len] = 0;
                continue;
            }
            end = strstr(buf, "\r\n\r\n");
            if (!end) break;
            if (get_header(buf, "Content-Length", cl, sizeof(cl))) body = (size_t)atoi(cl);
            used = (size_t)(end + 4 - buf) + body;
            if (len < used) break;
            end[2] = 0;                                          /* keep the last header's CRLF */
            if (!handle_request(c, buf)) { run = 0; break; }
            memmove(buf, buf + used, len - used);
            len -= used;
            buf[len] = 0;
        }
        if (len >= sizeof(buf) - 1) break;
    }
    close_media(c);
    pthread_mutex_lock(&g_lock);
    c->closing = 1;
    shutdown(c->fd, SHUT_RDWR);
    pthread_cond_broadcast(&g_cond);
    while (c->refs > 0) pthread_cond_wait(&g_cond, &g_lock);
    close(c->fd);
    pthread_mutex_destroy(&c->send_lock);
    c->used = 0;
    pthread_mutex_unlock(&g_lock);
    return NULL;
}

int RTSP_StartServer(int nRTSPPort)
{
    struct sockaddr_in sa;
    int one = 1, fd;
    unsigned gen;
    fd = socket(AF_INET, SOCK_STREAM, 0);
    if (fd < 0) return -1;
    setsockopt(fd, SOL_SOCKET, SO_REUSEADDR, &one, sizeof(one));
    memset(&sa, 0, sizeof(sa));
    sa.sin_family = AF_INET;
    sa.sin_port = htons((uint16_t)nRTSPPort);
    sa.sin_addr.s_addr = htonl(INADDR_LOOPBACK);
    if (bind(fd, (struct sockaddr *)&sa, sizeof(sa)) != 0 || listen(fd, 16) != 0) {
        close(fd);
        return -1;
    }
    pthread_mutex_lock(&g_lock);
    if (g_listen >= 0) { shutdown(g_listen, SHUT_RDWR); close(g_listen); }
    g_listen = fd;
    gen = ++g_gen;
    pthread_mutex_unlock(&g_lock);

    for (;;) {
        struct pollfd pfd = { fd, POLLIN, 0 };
        int cfd, i;
        pthread_mutex_lock(&g_lock);
        if (g_gen != gen) { pthread_mutex_unlock(&g_lock); break; }
        pthread_mutex_unlock(&g_lock);
        if (poll(&pfd, 1, 200) <= 0) continue;
        cfd = accept(fd, NULL, NULL);
        if (cfd < 0) continue;
        setsockopt(cfd, IPPROTO_TCP, TCP_NODELAY, &one, sizeof(one));
        {
            struct timeval tv = { 5, 0 };
            setsockopt(cfd, SOL_SOCKET, SO_SNDTIMEO, &tv, sizeof(tv));
        }
        pthread_mutex_lock(&g_lock);
        for (i = 0; i < MAX_CONN && g_conn[i].used; i++) ;
        if (i == MAX_CONN || g_gen != gen) {
            pthread_mutex_unlock(&g_lock);
            close(cfd);
            continue;
        }
        {
            conn_t *c = &g_conn[i];
            memset(c, 0, sizeof(*c));
            c->used = 1;
            c->fd = cfd;
            c->vch = c->ach = -1;
            c->ssrc = (uint32_t)rand();
            pthread_mutex_init(&c->send_lock, NULL);
            ++g_next_id;
            snprintf(c->session, sizeof(c->session), "%08X%04X", (unsigned)time(NULL), g_next_id & 0xFFFF);
            snprintf(c->mid, sizeof(c->mid), "M%u", g_next_id);
            pthread_mutex_unlock(&g_lock);
            if (pthread_create(&c->thread, NULL, conn_main, c) == 0)
                pthread_detach(c->thread);
            else {
                pthread_mutex_lock(&g_lock);
                close(cfd);
                c->used = 0;
                pthread_mutex_unlock(&g_lock);
            }
        }
    }
    return 0;
}

int RTSP_StopServer(void)
{
    int i;
    pthread_mutex_lock(&g_lock);
    g_gen++;
    if (g_listen >= 0) {
        shutdown(g_listen, SHUT_RDWR);
        close(g_listen);
        g_listen = -1;
    }
    for (i = 0; i < MAX_CONN; i++)
        if (g_conn[i].used && !g_conn[i].closing) shutdown(g_conn[i].fd, SHUT_RDWR);
    pthread_mutex_unlock(&g_lock);
    return 0;
}

int RTSP_OnResponse(const char *sSession, const char *sCseq, const char *sCommand, const char *sResponse)
{
    int i, found = -1;
    pthread_mutex_lock(&g_lock);
    for (i = 0; i < MAX_CONN; i++) {
        conn_t *c = &g_conn[i];
        if (c->used && c->waiting && sSession && strcmp(c->session, sSession) == 0 &&
            (sCseq == NULL || sCseq[0] == 0 || strcmp(c->want_cseq, sCseq) == 0)) {
            snprintf(c->resp_cmd, sizeof(c->resp_cmd), "%s", sCommand ? sCommand : "");
            snprintf(c->resp_msg, sizeof(c->resp_msg), "%s", sResponse ? sResponse : "");
            c->resp_ready = 1;
            found = i;
            pthread_cond_broadcast(&g_cond);
            break;
        }
    }
    pthread_mutex_unlock(&g_lock);
    return found >= 0 ? 0 : -1;
}

int RTSP_ReturnMediaID(const uint8_t *pStream, int nSize, const char *sServerMID, int nCodecType, int nFrameType,
                       int nTimeStampHigh, int nTimeStampLow, int nSpeed)
{
    conn_t *c = NULL;
    int i, ch, audio, ret = ERR_SUCCESS, off = 0;
    uint32_t ts;
    uint8_t pkt[4 + 12 + RTP_MAX_PAYLOAD];
    (void)nFrameType;
    (void)nSpeed;
    audio = nCodecType >= 0x1000;
    if (audio ? nCodecType != CODEC_G711_IPCAM
              : (nCodecType != CODEC_JPEG && nCodecType != CODEC_MJPEG && nCodecType != CODEC_MPEG &&
                 nCodecType != CODEC_MPEG_ASP && nCodecType != CODEC_H264))
        return ERR_INVALID_CODEC;
    if (pStream == NULL || nSize <= 0 || sServerMID == NULL) return ERR_NO_FRAME;

    pthread_mutex_lock(&g_lock);
    for (i = 0; i < MAX_CONN; i++)
        if (g_conn[i].used && !g_conn[i].closing && g_conn[i].media_open && strcmp(g_conn[i].mid, sServerMID) == 0) {
            c = &g_conn[i];
            c->refs++;
            break;
        }
    /* frames 038 gives between the media open and the PLAY reply wait for the reply (the first I frame with them) */
    while (c && !c->playing && c->media_open && !c->closing) pthread_cond_wait(&g_cond, &g_lock);
    if (c && !c->playing) {
        c->refs--;
        pthread_cond_broadcast(&g_cond);
        c = NULL;
    }
    pthread_mutex_unlock(&g_lock);
    if (!c) return ERR_NO_FRAME;

    ch = audio ? c->ach : c->vch;
    if (ch < 0) {
        ret = ERR_NO_FRAME;
    } else {
        uint64_t ms = (uint64_t)(uint32_t)nTimeStampHigh * 1000u + (uint32_t)nTimeStampLow;
        ts = (uint32_t)(ms * (audio ? 8u : 90u));
        pthread_mutex_lock(&c->send_lock);
        while (off < nSize) {
            int n = nSize - off > RTP_MAX_PAYLOAD ? RTP_MAX_PAYLOAD : nSize - off;
            int last = off + n == nSize;
            uint16_t seq = audio ? c->aseq++ : c->vseq++;
            int plen = 12 + n;
            pkt[0] = '$';
            pkt[1] = (uint8_t)ch;
            pkt[2] = (uint8_t)(plen >> 8);
            pkt[3] = (uint8_t)plen;
            pkt[4] = 0x80;
            pkt[5] = (uint8_t)((last ? 0x80 : 0) | (audio ? 0 : 96));
            pkt[6] = (uint8_t)(seq >> 8);
            pkt[7] = (uint8_t)seq;
            pkt[8] = (uint8_t)(ts >> 24); pkt[9] = (uint8_t)(ts >> 16); pkt[10] = (uint8_t)(ts >> 8); pkt[11] = (uint8_t)ts;
            pkt[12] = (uint8_t)(c->ssrc >> 24); pkt[13] = (uint8_t)(c->ssrc >> 16); pkt[14] = (uint8_t)(c->ssrc >> 8); pkt[15] = (uint8_t)c->ssrc;
            memcpy(pkt + 16, pStream + off, n);
            if (send_all(c->fd, (const char *)pkt, 4 + plen) != 0) {
                ret = ERR_BUFFER_OVERFLOW;
                shutdown(c->fd, SHUT_RDWR);
                break;
            }
            off += n;
        }
        pthread_mutex_unlock(&c->send_lock);
    }

    pthread_mutex_lock(&g_lock);
    c->refs--;
    pthread_cond_broadcast(&g_cond);
    pthread_mutex_unlock(&g_lock);
    return ret;
}
