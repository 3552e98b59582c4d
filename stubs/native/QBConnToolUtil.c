/*
 * Stand-in for the native helper library that the host program ships for the diagnostic tool,
 * on Linux: the administrator checks, the network checks against the host program's port
 * finder service and database server, the company file check, and the start of the database
 * server. Every call reports what it does through the logger callback the tool registers.
 * Windows paths (with backslashes) are turned into Linux paths before use.
 */
#define _POSIX_C_SOURCE 200809L
#include <errno.h>
#include <fcntl.h>
#include <netdb.h>
#include <poll.h>
#include <signal.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <sys/types.h>
#include <sys/wait.h>
#include <time.h>
#include <unistd.h>

#define PORT_FINDER_PORT "8019"
#define NETWORK_TIMEOUT_MS 3000
#define SERVER_START_TIMEOUT_MS 20000
#define SERVER_PROGRAM "QBDBMgrN.exe"

typedef void (*CatLogger)(const char *msg);

static CatLogger logger;

static void log_msg(const char *fmt, ...)
{
    char msg[1024];
    va_list ap;

    if (logger == NULL)
        return;
    va_start(ap, fmt);
    vsnprintf(msg, sizeof msg, fmt, ap);
    va_end(ap);
    logger(msg);
}

/* A malloc'ed copy of a Windows-style path with every '\\' turned into '/'. */
static char *unix_path(const char *path)
{
    char *copy, *p;

    if (path == NULL || (copy = strdup(path)) == NULL)
        return NULL;
    for (p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

static long now_ms(void)
{
    struct timespec ts;

    clock_gettime(CLOCK_MONOTONIC, &ts);
    return ts.tv_sec * 1000L + ts.tv_nsec / 1000000L;
}

/* Waits until fd is ready for the given events or the deadline passes; 1 when ready. */
static int wait_fd(int fd, short events, long deadline)
{
    struct pollfd pfd;
    int r;

    for (;;) {
        long left = deadline - now_ms();
        if (left < 0)
            left = 0;
        pfd.fd = fd;
        pfd.events = events;
        r = poll(&pfd, 1, (int)left);
        if (r > 0)
            return 1;
        if (r == 0 || errno != EINTR)
            return 0;
    }
}

/* A TCP connection to host:port made within the timeout; the socket, or -1. */
static int tcp_connect(const char *host, const char *port, int timeout_ms)
{
    struct addrinfo hints, *res, *ai;
    int fd = -1;

    if (host == NULL)
        return -1;
    memset(&hints, 0, sizeof hints);
    hints.ai_family = AF_UNSPEC;
    hints.ai_socktype = SOCK_STREAM;
    if (getaddrinfo(host, port, &hints, &res) != 0)
        return -1;
    for (ai = res; ai != NULL && fd < 0; ai = ai->ai_next) {
        int flags, err = 0;
        socklen_t len = sizeof err;

        fd = socket(ai->ai_family, ai->ai_socktype | SOCK_CLOEXEC, ai->ai_protocol);
        if (fd < 0)
            continue;
        flags = fcntl(fd, F_GETFL);
        fcntl(fd, F_SETFL, flags | O_NONBLOCK);
        if (connect(fd, ai->ai_addr, ai->ai_addrlen) != 0 &&
            (errno != EINPROGRESS || !wait_fd(fd, POLLOUT, now_ms() + timeout_ms) ||
             getsockopt(fd, SOL_SOCKET, SO_ERROR, &err, &len) != 0 || err != 0)) {
            close(fd);
            fd = -1;
            continue;
        }
        fcntl(fd, F_SETFL, flags);
    }
    freeaddrinfo(res);
    return fd;
}

/*
 * Reads one line (without its end) from fd into buf before the deadline.
 * 1 when a whole line arrived.
 */
static int read_line(int fd, char *buf, size_t size, long deadline)
{
    size_t n = 0;

    while (n < size - 1) {
        ssize_t r;

        if (!wait_fd(fd, POLLIN, deadline))
            return 0;
        r = read(fd, buf + n, 1);
        if (r < 0 && errno == EINTR)
            continue;
        if (r <= 0)
            return 0;
        if (buf[n] == '\n') {
            buf[n] = '\0';
            if (n > 0 && buf[n - 1] == '\r')
                buf[n - 1] = '\0';
            return 1;
        }
        n++;
    }
    return 0;
}

int InitializeCatLogger(void (*callback)(const char *msg))
{
    logger = callback;
    log_msg("InitializeCatLogger: logger registered");
    return logger != NULL;
}

int IsRunningWithAdminPrivileges(const char *installDir)
{
    int admin = geteuid() == 0;

    log_msg("IsRunningWithAdminPrivileges(%s): %s", installDir ? installDir : "(null)",
            admin ? "running as root" : "not running as root");
    return admin;
}

int IsElevatedPrivilegesRequiredForAdminAccess(const char *installDir)
{
    char *path = unix_path(installDir);
    int required = path == NULL || access(path, W_OK) != 0;

    log_msg("IsElevatedPrivilegesRequiredForAdminAccess(%s): folder %s", path ? path : "(null)",
            required ? "not writable, elevation required" : "writable");
    free(path);
    return required;
}

void GetServerPort(int majorVersion, const char *ipAddress, int *port, int *isPortFinderReachable)
{
    char line[64];
    char *end;
    long value;
    int fd, len, ok = 0;

    log_msg("GetServerPort: asking the port finder at %s:%s for version %d",
            ipAddress ? ipAddress : "(null)", PORT_FINDER_PORT, majorVersion);
    fd = tcp_connect(ipAddress, PORT_FINDER_PORT, NETWORK_TIMEOUT_MS);
    if (fd < 0) {
        log_msg("GetServerPort: cannot connect to the port finder");
    } else {
        len = snprintf(line, sizeof line, "%d\n", majorVersion);
        if (send(fd, line, (size_t)len, MSG_NOSIGNAL) != len) {
            log_msg("GetServerPort: sending the version failed");
        } else if (!read_line(fd, line, sizeof line, now_ms() + NETWORK_TIMEOUT_MS)) {
            log_msg("GetServerPort: no answer from the port finder");
        } else {
            errno = 0;
            value = strtol(line, &end, 10);
            if (end == line || errno != 0 || value < 0 || value > 65535) {
                log_msg("GetServerPort: unexpected answer '%s'", line);
            } else {
                ok = 1;
                if (port != NULL)
                    *port = (int)value;
                log_msg("GetServerPort: database server port %ld", value);
            }
        }
        close(fd);
    }
    if (isPortFinderReachable != NULL)
        *isPortFinderReachable = ok;
}

void DBServerPing(const char *serverMachineName, const char *ipAddress, const char *installPath,
                  int qbMajorVersion, int dbPort, int *isServerReachable)
{
    char port[16];
    int fd;

    (void)installPath;
    snprintf(port, sizeof port, "%d", dbPort);
    fd = tcp_connect(ipAddress, port, NETWORK_TIMEOUT_MS);
    log_msg("DBServerPing: database server of version %d on %s (%s) port %d %s", qbMajorVersion,
            serverMachineName ? serverMachineName : "(null)", ipAddress ? ipAddress : "(null)",
            dbPort, fd >= 0 ? "reachable" : "not reachable");
    if (fd >= 0)
        close(fd);
    if (isServerReachable != NULL)
        *isServerReachable = fd >= 0;
}

void CheckFileConnectivity(const char *companyFilePath, const char *installPath,
                           int *isAbleToConnect, int *status)
{
    char *path = unix_path(companyFilePath);
    int fd = path ? open(path, O_RDWR | O_CLOEXEC) : -1;
    int err = fd >= 0 ? 0 : (path ? errno : EINVAL);

    (void)installPath;
    if (fd >= 0)
        close(fd);
    log_msg("CheckFileConnectivity(%s): %s%s", path ? path : "(null)",
            fd >= 0 ? "can be opened for reading and writing" : "cannot be opened: ",
            fd >= 0 ? "" : strerror(err));
    free(path);
    if (isAbleToConnect != NULL)
        *isAbleToConnect = fd >= 0;
    if (status != NULL)
        *status = err;
}

/*
 * Starts the installation's database server program in a session of its own (it outlives the
 * tool; a second fork hands it to init so it is never left a zombie of the tool) and waits for
 * the line it writes to stdout once it listens.
 */
void StartServer(const char *installPath, int *status)
{
    char *dir = unix_path(installPath);
    char *program = NULL;
    char line[256];
    int fds[2] = { -1, -1 };
    int started = 0;
    long fd, max_fd = sysconf(_SC_OPEN_MAX);
    pid_t pid;
    size_t len;

    if (status != NULL)
        *status = 0;
    if (dir == NULL)
        return;
    len = strlen(dir);
    while (len > 1 && dir[len - 1] == '/')
        dir[--len] = '\0';
    program = malloc(len + sizeof "/" SERVER_PROGRAM);
    if (program == NULL) {
        free(dir);
        return;
    }
    sprintf(program, "%s/%s", dir, SERVER_PROGRAM);
    free(dir);

    if (access(program, X_OK) != 0) {
        log_msg("StartServer: %s cannot be run: %s", program, strerror(errno));
        free(program);
        return;
    }
    if (pipe(fds) != 0 || fcntl(fds[0], F_SETFD, FD_CLOEXEC) != 0 ||
        fcntl(fds[1], F_SETFD, FD_CLOEXEC) != 0) {
        log_msg("StartServer: cannot make a pipe: %s", strerror(errno));
        goto done;
    }

    pid = fork();
    if (pid == 0) {
        /* Only async-signal-safe calls from here on: the tool's process has many threads. */
        sigset_t none;
        int devnull;

        setsid();
        if (fork() != 0)
            _exit(0);
        devnull = open("/dev/null", O_RDONLY);
        if (devnull < 0 || dup2(devnull, 0) < 0 || dup2(fds[1], 1) < 0)
            _exit(127);
        for (fd = 3; fd < (max_fd > 0 ? max_fd : 1024); fd++)
            close((int)fd);
        sigemptyset(&none);
        sigprocmask(SIG_SETMASK, &none, NULL);
        /* The pipe is closed once the ready line has arrived: later output must not kill it. */
        signal(SIGPIPE, SIG_IGN);
        execl(program, program, (char *)NULL);
        _exit(127);
    }
    close(fds[1]);
    fds[1] = -1;
    if (pid < 0) {
        log_msg("StartServer: cannot start %s: %s", program, strerror(errno));
        goto done;
    }
    while (waitpid(pid, NULL, 0) < 0 && errno == EINTR)
        ;

    log_msg("StartServer: started %s, waiting for it to listen", program);
    started = read_line(fds[0], line, sizeof line, now_ms() + SERVER_START_TIMEOUT_MS);
    if (started)
        log_msg("StartServer: the database server is listening: %s", line);
    else
        log_msg("StartServer: the database server did not report that it listens");

done:
    if (fds[0] >= 0)
        close(fds[0]);
    if (fds[1] >= 0)
        close(fds[1]);
    free(program);
    if (status != NULL)
        *status = started;
}
