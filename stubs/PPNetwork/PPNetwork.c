/* A small stand-in for the native PPNetwork plug-in, which can't be had: only what PPNetworkPlugin calls. */
#include <sys/socket.h>
#include <unistd.h>

/* The library's TCP socket, -1 while none is open. */
static int sock = -1;

/* Opens the socket: 0, or -1 where it can't or one is already open. */
int Initialize(void)
{
	if (sock != -1)
		return -1;
	sock = socket(AF_INET, SOCK_STREAM, 0);
	return sock == -1 ? -1 : 0;
}

/* Closes the socket: 0, or -1 where none is open. */
int Shutdown(void)
{
	if (sock == -1)
		return -1;
	close(sock);
	sock = -1;
	return 0;
}
