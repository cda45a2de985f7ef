/* Stand-in for the native SendLogKit plug-in: posts each log to serverURL as one plain HTTP POST. */
#include <netdb.h>
#include <stdio.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

static char app[256], env[256], device[256], url[1024];

void SendLogKit_Initialize(const char *appName, const char *envName, const char *deviceID, const char *serverURL)
{
    snprintf(app, sizeof app, "%s", appName);
    snprintf(env, sizeof env, "%s", envName);
    snprintf(device, sizeof device, "%s", deviceID);
    snprintf(url, sizeof url, "%s", serverURL);
}

void SendLogKit_PostLog(const char *data, const char *tag, int logLevel)
{
    /* serverURL is http://host[:port][/path] */
    const char *scheme = strstr(url, "://");
    const char *authority = scheme ? scheme + 3 : url;
    const char *path = strchr(authority, '/');
    int length = path ? (int)(path - authority) : (int)strlen(authority);
    char host[256], *port;
    snprintf(host, sizeof host, "%.*s", length, authority);
    port = strchr(host, ':');
    if (port)
        *port++ = '\0';

    struct addrinfo hints = { .ai_socktype = SOCK_STREAM }, *ai;
    int fd = -1;
    if (getaddrinfo(host, port ? port : "80", &hints, &ai) == 0)
    {
        fd = socket(ai->ai_family, ai->ai_socktype, ai->ai_protocol);
        if (fd >= 0 && connect(fd, ai->ai_addr, ai->ai_addrlen) != 0)
        {
            close(fd);
            fd = -1;
        }
        freeaddrinfo(ai);
    }
    if (fd < 0)
    {
        fprintf(stderr, "SendLogKit: cannot reach %s\n", url);
        return;
    }

    dprintf(fd, "POST %s HTTP/1.1\r\nHost: %.*s\r\nX-App: %s\r\nX-Env: %s\r\nX-Device: %s\r\nX-Tag: %s\r\n"
            "X-Level: %d\r\nContent-Length: %zu\r\nConnection: close\r\n\r\n%s",
            path ? path : "/", length, authority, app, env, device, tag, logLevel,
            strlen(data), data);
    char reply[512];
    while (read(fd, reply, sizeof reply) > 0)
        ;
    close(fd);
}
