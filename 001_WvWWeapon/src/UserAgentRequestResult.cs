/*
 * Request settings stored as enum values: connect and response-wait timeouts of 20000, zero
 * retries and a retry delay of 500. Request result codes follow, ending with UA_REQ_RESULTS_COUNT
 * at 6, which equals the number of codes before it.
 */
using System.Net.Sockets;
using UnityEngine;
#region enum
internal enum UserAgentConstants
{
    DEFAULT_CONNECT_TIMEOUT = 20000,
    DEFAULT_RESPONSE_WAIT_TIMEOUT = 20000,
    DEFAULT_RETRY_COUNT = 0,
    DEFAULT_RETRY_DELAY = 500
}
internal enum UserAgentRequestResult
{
    UA_REQ_SUCCESS = 0,
    UA_REQ_OPEN_FAILED = 1,
    UA_REQ_SEND_FAILED = 2,
    UA_REQ_RECV_HEADER_FAILED = 3,
    UA_REQ_RECV_MESSAGE_FAILED = 4,
    UA_REQ_RECV_HEADER_IS_ZERO = 5,
    UA_REQ_RESULTS_COUNT = 6
}
#endregion
