/*
 * Result codes for receive, request and send operations. Each enum starts with success at 0 and
 * ends with a *_COUNT member equal to the number of codes before it, for example
 * SEND_RESULTS_COUNT 3 after codes 0 to 2.
 */
using System.Net.Sockets;
#region enum
internal enum ReceiveResult
{
    RECV_RESULT_SUCCESS = 0,
    RECV_RESULT_ERROR_OCCURED = 1,
    RECV_RESULT_TIMEOUT = 2,
    RECV_RESULT_CONNECTION_CLOSED = 3,
    RECV_RESULT_FAILED = 4,
    RECV_RESULTS_COUNT = 5
}
internal enum RequestResult
{
    REQ_SUCCESS = 0,
    REQ_OPEN_FAILED = 1,
    REQ_SEND_FAILED = 2,
    REQ_RECV_FAILED = 3,
    REQ_WRITE_PACKET_FAILED = 4,
    REQ_READ_PACKET_FAILED = 5,
    REQ_RESULTS_COUNT = 6
}
internal enum SendResult
{
    SEND_RESULT_SUCCESS = 0,
    SEND_RESULT_INVALID_SOCKET = 1,
    SEND_RESULT_FAILED = 2,
    SEND_RESULTS_COUNT = 3
}
#endregion
