/* Stand-in for the printer maker's native USB I/O library that UsbObject imports: the
 * dalnerix_io_* functions it calls, carrying the bytes over TCP to the printer stand-in, whose
 * address comes from STUB_USB_PRINTER ("host:port", default 127.0.0.1:9100). Control id 1 (kernel
 * driver status) answers 0, none attached; id 2 (unload it) answers 1, done. 0 means success. */
#include <arpa/inet.h>
#include <netinet/in.h>
#include <poll.h>
#include <stdlib.h>
#include <string.h>
#include <sys/socket.h>
#include <unistd.h>

typedef struct { int fd; } usb_port;

int dalnerix_io_port_creator(usb_port **handle, const unsigned char *setting)
{
    *handle = calloc(1, sizeof(usb_port));
    if (*handle == NULL)
        return -1;
    (*handle)->fd = -1;
    return 0;
}

int dalnerix_io_close(usb_port *port)
{
    if (port->fd >= 0)
        close(port->fd);
    port->fd = -1;
    return 0;
}

int dalnerix_io_port_destroy(usb_port *port)
{
    dalnerix_io_close(port);
    free(port);
    return 0;
}

int dalnerix_io_open(usb_port *port)
{
    const char *address = getenv("STUB_USB_PRINTER");
    char host[64] = "127.0.0.1";
    int tcp_port = 9100;
    struct sockaddr_in peer;
    if (address != NULL && strchr(address, ':') != NULL && strchr(address, ':') - address < (long)sizeof(host)) {
        memcpy(host, address, strchr(address, ':') - address);
        host[strchr(address, ':') - address] = 0;
        tcp_port = atoi(strchr(address, ':') + 1);
    }
    dalnerix_io_close(port);
    memset(&peer, 0, sizeof(peer));
    peer.sin_family = AF_INET;
    peer.sin_port = htons(tcp_port);
    if (inet_pton(AF_INET, host, &peer.sin_addr) != 1)
        return -2;
    port->fd = socket(AF_INET, SOCK_STREAM, 0);
    if (port->fd < 0 || connect(port->fd, (struct sockaddr *)&peer, sizeof(peer)) != 0) {
        dalnerix_io_close(port);
        return -3;
    }
    return 0;
}

/* Waits up to 50 ms for data, then returns what has arrived (possibly nothing). */
int dalnerix_io_read(usb_port *port, unsigned char *buf, int offset, int count, int *read_count)
{
    struct pollfd ready = { port->fd, POLLIN, 0 };
    ssize_t n;
    *read_count = 0;
    if (port->fd < 0)
        return -1;
    if (poll(&ready, 1, 50) <= 0)
        return 0;
    n = recv(port->fd, buf + offset, count, 0);
    if (n < 0)
        return -1;
    *read_count = (int)n;
    return 0;
}

int dalnerix_io_write(usb_port *port, const unsigned char *buf, int offset, int count, int *written)
{
    *written = 0;
    if (port->fd < 0)
        return -1;
    while (*written < count) {
        ssize_t n = send(port->fd, buf + offset + *written, count - *written, MSG_NOSIGNAL);
        if (n <= 0)
            return -1;
        *written += (int)n;
    }
    return 0;
}

int dalnerix_io_control(usb_port *port, int controlid, const char *valuename, const unsigned char *inbuf,
                        int inbuf_size, unsigned char *outbuf, int outbuf_size, int *returned)
{
    *returned = 0;
    if (outbuf == NULL || outbuf_size < 1)
        return -1;
    outbuf[0] = controlid == 2 ? 1 : 0;
    *returned = 1;
    return controlid == 1 || controlid == 2 ? 0 : -1;
}
