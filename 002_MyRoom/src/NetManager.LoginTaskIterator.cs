/*
 * Holds the working state of a nested IEnumerator<object> iterator on NetManager. The shown code
 * only declares fields and a parameterless constructor whose body is empty. Every field therefore
 * starts at its C# default (null, zero, false or an empty nullable) until other code assigns it.
 * Instance closure fields are per-iterator, while the static cached delegates are shared across
 * all instances.
 */
using Torrelix.AutoGuide;
using System.Net.NetworkInformation;
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class NetManager : MonoBehaviour {
    /// <summary>PvPに入場時の処理？
    private sealed partial class LoginTaskIterator : IEnumerator<object>, IDisposable, IEnumerator {
        internal AutoGuidePlayerController autoGuideController;
        internal bool isCheckAppVersion;
        internal int stepIndex;
        internal PlayerInfo? info;
        internal DateTime startTime;
        internal GlobalResources globalResources;
        internal DownloadAssetBundle downloadAssetBundle;
        internal int downloadCount;
        internal float waitTime;
        internal int retryCount;
        internal float elapsedTime;
        internal int mapNo;
        /// <summary>
        /// Being int?, this starts with no value, which is distinct from a map number of 0.
        /// </summary>
        internal int? targetMapNo;
        internal int channelNo;
        internal int roomNo;
        internal Coroutine waitCoroutine;
        internal string message;
        internal bool isSuccess;
        internal int serverId;
        internal int processId;
        internal bool isConnected;
        internal GameObject windowObject;
        internal OKWindow okWindow;
        internal DateTime requestTime;
        internal double requestElapsedSeconds;
        internal ServerMappingInfoList serverMappingInfoList;
        internal HostAndPort[] hostAndPorts;
        internal bool isLogin;
        internal int requestChannel;
        internal int account_room_no;
        internal float timeout;
        internal DateTime retryTime;
        internal double retryElapsedSeconds;
        internal GameObject retryWindowObject;
        internal OKWindow retryOkWindow;
        internal float loadStartTime;
        internal bool isAvaUpdate;
        internal List<Coroutine> coroutines;
        internal int pvpRoomNo;
        internal PvpRoomMode pvpRoomMode;
        internal bool isPvpEntered;
        internal float pvpWaitTime;
        /// <summary>
        /// List&lt;int&gt;.Enumerator is a struct, so advancing a copy leaves this field's position
        /// unchanged; it must be advanced in place on the field. Its default value is not tied to
        /// any list.
        /// </summary>
        internal List<int>.Enumerator mapNoEnumerator;
        internal DownloadAssetBundle mapAssetBundle;
        internal bool isDownloaded;
        /// <summary>
        /// Starts null because the constructor does not set it.
        /// </summary>
        internal NetManager owner;
        internal object current;
        internal bool isDisposed;
        internal int state;
        private LoginTaskClosure1 closure1;
        private LoginTaskClosure2 closure2;
        /// <summary>
        /// Static, so this and the other cached delegates below are shared by every
        /// LoginTaskIterator instance rather than rebuilt per run.
        /// </summary>
        private static Func<bool> cachedWaitCondition1;
        private LoginTaskClosure3 closure3;
        private static Action<GetProcessMappingResponse> cachedProcessMappingCallback;
        private LoginTaskClosure4 closure4;
        private static Action<PushNotificationSetupResponsePacket> cachedPushSetupCallback;
        private static Func<bool> cachedWaitCondition2;
        private static Action<ServerApiResult> cachedApiResultCallback1;
        private static Action<TowerAttackController> cachedTowerAttackCallback;
        private static Func<bool> cachedWaitCondition3;
        private LoginTaskClosure5 closure5;
        private static Action<ServerApiResult> cachedApiResultCallback2;
        private static Action<string> cachedMessageCallback;

        /// <summary>
        /// Hidden from debugger stepping. The empty body means callers must assign owner and any
        /// other needed fields after construction.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        public LoginTaskIterator() {
        }
    }
}
