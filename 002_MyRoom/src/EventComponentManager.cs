/*
 * Runs a start-then-end event sequence over a list of EventComponent objects and an optional event
 * camera. Start fires after a delay, through a trigger component added at startup, or through a
 * call to EventStart. Start sets up timing and triggers, waiting for NetManager login first when
 * the start is timed. FixedUpdate compares Time.fixedTime with a single shared deadline and only
 * raises the eventStart or eventEnd flag. Update then consumes those flags, notifies components
 * and moves the state. ObjectShowExec lets other code activate an object after a delay on this
 * component's coroutine runner.
 */
using System.Collections;
using UnityEngine;

public class EventComponentManager : MonoBehaviour {
    /// <summary>
    /// Only Loop is checked; Once, Not or any other value leaves the manager in End after the first
    /// end event.
    /// </summary>
    public enum EventPlayMode : int {
        Once = 0,
        Loop = 1 ,
        Not = 2
    }

    public EventPlayMode eventPlayMode = default;

    /// <summary>
    /// Only Time and Triger are acted on here; other types start or end only through EventStart,
    /// EventEnd or the public flags.
    /// </summary>
    public enum EventType : int {
        Time = 0,
        Triger = 1 ,
        Notice = 2,
        Not = 3
    }

    /**
     * 開始イベント時間.
     */
    public float startEventStartTime = default;

    /**
     * 終了イベント時間.
     */
    public float endEventStartTime = default;

    /**
     * 開始イベントモード
     */
    public EventType startEventType = EventType.Notice;

    /**
     * 終了イベントモード
     */
    public EventType endEventType = EventType.Notice;

    /// <summary>
    /// Holds the start deadline while in StartWait and the end deadline while in EndWait, so
    /// setting one overwrites the other.
    /// </summary>
    private float eventStartTime = default;

    //--開始トリガー用--
    public GameObject startTrigerKeyObj = default; //!< トリガー用オブジェクト

    public string startJudgObjName = default; //!< 判定用ゲームオブジェクト名

    //--終了トリガー用--
    public GameObject endTrigerKeyObj = default; //!< トリガー用オブジェクト

    public string endJudgObjName = default; //!< 判定用ゲームオブジェクト名

    /// <summary>
    /// Null entries are skipped, and an empty array just runs the camera and state changes.
    /// </summary>
    public EventComponent[] eventComponents = new EventComponent[0];

    //--ゲームロジックメンバ--
    public bool eventStart = false; //!< イベント開始トリガー

    /// <summary>
    /// Like eventStart, this is only a request flag and takes effect on the next Update.
    /// </summary>
    public bool eventEnd = false; //!< イベント終了トリガー

    public EventCameraComponent eventCamera = default;

    /**
     * @enum
     * Eventパターン
     */
    private enum EventState : int {
        StartWait = 0,
        Start = 1 ,
        EndWait = 2 ,
        End = 3 ,
        Not = 4
    }

    /// <summary>
    /// Defaults to StartWait, so a timed start is checked from the first FixedUpdate.
    /// </summary>
    private EventState eventState;

    /**
     * 初期化処理.
     */
    IEnumerator Start() {
        if (this.startEventType == EventType.Time) {
            if (NetManager.inst != null) {
                // Timed starts wait for login; until then eventStartTime is held at the maximum so
                // FixedUpdate does not fire the start before the delay is set.
                this.eventStartTime = float.MaxValue;
                while (!NetManager.inst.isLogin) {
                    yield return null;
                }
            }
            this.eventStartTime = Time.fixedTime + this.startEventStartTime;
            // A timed start falls through to the trigger setup below, so a Triger end type still
            // gets its trigger when the start is timed.
        }
        //-- 開始、終了のトリガー設定 --
        if (this.startEventType == EventType.Triger) {
            // The trigger component is attached to the key object, not to this one, and is told
            // this GameObject and the name to match.
            EvolutionDungionEventTriger startTrigger = this.startTrigerKeyObj.AddComponent<EvolutionDungionEventTriger>();
            startTrigger.SetInfo(this.gameObject, "EVENT_TRIGER", this.startJudgObjName);
        }
        if (this.endEventType == EventType.Triger) {
            EvolutionDungionEventTriger endTrigger = this.endTrigerKeyObj.AddComponent<EvolutionDungionEventTriger>();
            endTrigger.SetInfo(this.gameObject, "EVENT_TRIGER", this.endJudgObjName);
        }
        yield break;
    }

    /**
     * 更新処理.
     */
    void Update() {
        // Flags are handled whatever eventState is, and start runs before end, so both set in one
        // frame produce a start immediately followed by an end.
        if (this.eventStart) {
            //--個別イベント開始--
            EventComponent[] eventComponentCore = this.eventComponents;
            for (int i = 0; i < eventComponentCore.Length; ++i) {
                EventComponent component = eventComponentCore[i];
                if (component != null) {
                    component.EventStart(EventComponent.EventMode.Start, this);
                }
            }
            //------------------
            if (this.eventCamera != null) {
                this.eventCamera.EventStart();
            }

            this.eventStart = false;
            this.eventState = EventState.EndWait;

            // With endEventStartTime 2 and fixedTime 13, the end deadline becomes 15.
            if (this.endEventType == EventType.Time) {
                this.eventStartTime = Time.fixedTime + this.endEventStartTime;
            }
        }

        if (this.eventEnd) {
            //--個別イベント終了--
            foreach (EventComponent component in this.eventComponents) {
                if (component != null) {
                    component.EventStart(EventComponent.EventMode.End, this);
                }
            }
            //------------------
            this.eventEnd = false;
            // Looping rearms a timed start from the moment the end is processed, e.g. fixedTime 15
            // plus a start delay of 3 gives 18.
            if (this.eventPlayMode == EventPlayMode.Loop) {
                this.eventState = EventState.StartWait;
                if (this.startEventType == EventType.Time) {
                    this.eventStartTime = Time.fixedTime + this.startEventStartTime;
                }
            }
            else {
                this.eventState = EventState.End;
            }
        }
    }

    private void FixedUpdate() {
        if (this.eventState == EventState.StartWait) {
            // With a start delay of 3 and login at fixedTime 10, the deadline is 13; the flag may
            // be set again before Update clears it, which has no extra effect.
            if (this.startEventType == EventType.Time && Time.fixedTime >= this.eventStartTime) {
                //イベント開始--
                this.EventStart();
            }
        }
        else if (this.eventState == EventState.EndWait) {
            if (this.endEventType == EventType.Time && Time.fixedTime >= this.eventStartTime) {
                //イベント終了--
                this.EventEnd();
            }
        }
    }

    /**
     * イベント開始.
     */
    public void EventStart() {
        this.eventStart = true;
    }

    /**
     * イベント終了.
     */
    public void EventEnd() {
        this.eventEnd = true;
    }

    /// <summary>
    /// Returns the Coroutine so a caller can yield on it; the wait uses scaled time and stops if
    /// this component's GameObject is deactivated or destroyed.
    /// </summary>
    public Coroutine ObjectShowExec(GameObject obj, float waitTime) {
        return this.StartCoroutine(this.objectShowExec(obj, waitTime));
    }

    private IEnumerator objectShowExec(GameObject obj, float waitTime) {
        yield return new WaitForSeconds(waitTime);
        CommonUtilBase.SetActiveRecursively(obj, true);
        yield break;
    }

}
