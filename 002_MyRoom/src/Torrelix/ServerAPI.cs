using System;

using UnityEngine;

namespace Torrelix {
    public static class ServerAPI {

        /// <summary>
        /// Seconds allowed for a one-off request.
        /// </summary>
        const float easyPacketChangeTimeout = 2.0f;

        static
            NetManager netManager {
            get {
                return NetManager.inst;
            }
        }

        /// <summary>
        /// Sends one request on its own short-lived socket to the current server's proxy host.
        /// Returns null without calling back when dst is null.
        /// </summary>
        static public
            Coroutine EasyPacketChange<T>(Action<T> dst, RequestPacket requestPaket) where T : ResponsePacket {

            TcpSocketWrapper socketWrapper = null;

            if (dst == null) {
                return null;
            }

            //一時的なsocket生成
            socketWrapper = new TcpSocketWrapper();

            var currentServer = ServerInfo.currentServerInfo;

            var hostPort = currentServer.ProxyGameServerHostPort;

            // On connection failure the callback gets null synchronously and no coroutine is
            // returned.
            if (socketWrapper.setupSocket(hostPort.host, hostPort.port) == false) {
                dst(null);

                socketWrapper = null;
                return null;
            }

            // The exception is discarded, so callers see only the response object, which may be
            // null on error or timeout. The temporary socket is closed once the exchange ends.
            var task
                = socketWrapper.exchangePaketTask((T obj, Exception e) => {
                    socketWrapper.closeSocket();
                    if (dst != null) {
                        dst(obj);
                    }
                },
                    requestPaket,
                    easyPacketChangeTimeout
                );

            // Runs on the common runner so the exchange is not tied to the caller's object
            // lifetime, and works before the net manager exists (start-up).
            var coroutine
                = CommonUtilBase.StartCoroutine(
                    task);

            return coroutine;
        }

        /// <summary>
        /// Goes through the net manager's shared exchange instead of a temporary socket.
        /// </summary>
        static public
            Coroutine ChangeNameGetHistory(Action<ChangeNameGetHistoryResponse> dest, int charNo) {
            return
                netManager.ExchangePacket(dest,
                    new ChangeNameGetHistoryRequest(charNo));
        }

        /// <summary>
        /// IDの重複を確認する
        /// </summary>
        static public Coroutine UniqIdExists(Action<UniqIdExistsResponse> dest, string garnorexId) {
            return
                EasyPacketChange<UniqIdExistsResponse>(
                    dest,
                    new UniqIdExistsRequest(garnorexId));
        }
    }
}
