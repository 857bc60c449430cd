/*
 * Applies a server authentication response to the owning NetManager and reports the outcome
 * through the closure's dest callback. A null response clears the pending attempt and reports code
 * 4097 with the GM flag false. Otherwise, the ban, inspection and terms-agreement values are
 * copied onto the owner. The account creation time is stored only if it parses, and the socket and
 * its host are saved when one is supplied. Each path ends with exactly one dest call.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class NetManager : MonoBehaviour {
    /// <summary>認証(シーン開始時のみ実行)
    private sealed partial class AuthIterator : IEnumerator<object>, IDisposable, IEnumerator {
        private sealed partial class AuthClosure {
            /// <summary>認証レスポンスを受けてゲーム初期設定
            internal void OnAuthResponse(AuthResponse authResult, TcpSocketWrapper socket) {
                DateTime dateTime;
                // Cleared before the null check, so even a failed response marks the
                // authentication attempt as no longer pending.
                authIterator.owner.lastAuthTryTime = null;
                if (authResult == null) {
                    // No owner state other than lastAuthTryTime is touched on this path, so
                    // earlier ban and socket values survive.
                    this.dest(4097, false);
                    return;
                }
                authIterator.owner.dispBanLv = authResult.banLevel;
                authIterator.owner.banLv = authResult.inBanLevelNo;
                authIterator.owner.banStartTime = authResult.banStartTime;
                authIterator.owner.banLostHour = authResult.banLostHour;
                authIterator.owner.banTradeLostHour = authResult.banTradeLostHour;
                authIterator.owner.isInspection = authResult.isInspection;
                authIterator.owner.isBanAccountMove = authResult.isBanAccountMove;
                authIterator.owner.termAgreeTime = authResult.tosAgreeTime;
                // If the text does not parse, firstBootDateTime keeps whatever value it already
                // had.
                if (DateTime.TryParse(authResult.accountCreateTime, out dateTime)) {
                    authIterator.owner.firstBootDateTime = dateTime;
                }
                // With a null socket, the previously stored socketWapper and hostAndPort are left
                // unchanged.
                if (socket != null) {
                    authIterator.owner.socketWapper = socket;
                    authIterator.owner.hostAndPort = GetConnectToHost(socket);
                }
                // Both branches forward the response's gmFlag, and a result of 3 is passed on as
                // the literal 3.
                if (authResult.inResult != 3) {
                    this.dest(authResult.inResult, authResult.gmFlag);
                    return;
                }
                this.dest(3, authResult.gmFlag);
            }

            internal static HostAndPort GetConnectToHost(TcpSocketWrapper socket) {
                return socket.ConnectToHost;
            }
        }
    }
}
