/*
 * Plays a sequence of scripted events on a Unity object, where each event fires animation,
 * destroy, show or hide actions on target objects at offsets from that event's start time. Start
 * hides every active Show target, then arms the first event: by time (after waiting for login when
 * a NetManager exists) or by attaching a trigger component to a key object. FixedUpdate moves
 * through eventClassArray one index at a time; Time and KeyInput events start themselves, and
 * other events start only through nextEventStart or outside calls. A running event is re-entered
 * each fixed step until all its actions have fired and allActionEndTime has passed, and then
 * isEventedIndex advances. An optional event camera starts and ends at set indices, and an
 * optional listener gets a SendMessage with each starting index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaEventComponentManager : MonoBehaviour
{
    public enum EventStartCondition
    {
        Time,
        Triger,
        Notice,
        KeyInput,
        Not,
    }

    public enum EventPlayMode
    {
        Once,
        Loop,
        Not,
    }

    public enum ActionType
    {
        Animation,
        Destroy,
        Show,
        Hide,
        Not,
    }

    [Serializable]
    public class OneEventClass
    {
        //イベントを開始させる条件
        public EventStartCondition eventStartCondition;

        //全アクション終了までの時間
        public float allActionEndTime;

        //アクションを起こすスタートの時間
        public float eventActionStartTime;

        //トリガー用オブジェクト
        public GameObject trigerKeyObj;

        //トリガー判定用のオブジェクト名
        public string judgObjName;

        //アクションを指定する配列
        public ActionObjectData[] actionDataArray = new ActionObjectData[0];
    }

    [Serializable]
    public class ActionObjectData
    {
        //対象オブジェクト
        public GameObject targetObject;

        //アクションの種類
        public ActionType actionType;

        //アクションのステートの名前
        public string animationName = string.Empty;

        //イベント開始からアクション開始までの時間
        public float actionStartTime;

        //クロスフェード
        public bool isCrossFade;

        //待機させるアニメーション
        public string queuedAnimationName = string.Empty;

        //実行中？
        [HideInInspector]
        public bool isActioning;
    }

    public bool nextEventStart;
    public EventPlayMode eventPlayMode;
    public OneEventClass[] eventClassArray = new OneEventClass[0];
    /// <summary>
    /// -1 means no event has finished yet; the next event to run is always isEventedIndex + 1.
    /// </summary>
    private int isEventedIndex = -1;
    /// <summary>
    /// With an empty array, -1 &gt;= -1 holds, so this returns true from the start.
    /// </summary>
    public bool isAllEventEnd()
    {
        // True once the last event in the array has finished.
        return isEventedIndex >= eventClassArray.Length - 1;
    }
    public int IsEventedIndex()
    {
        return isEventedIndex;
    }

    IEnumerator Start()
    {
        // An object with no events has nothing to play and destroys itself.
        if (eventClassArray.Length > 0)
        {
            //表示アクションの対象は最初に隠しておく
            foreach (var iter in eventClassArray)
            {
                var array = iter.actionDataArray;
                if(array.Length >0){
                    foreach(var iter_b in array)
                    {
                        if(iter_b.actionType == ActionType.Show)
                        {
                            if (iter_b.targetObject.activeInHierarchy)
                            {
                                CommonUtilBase.SetActiveRecursively(iter_b.targetObject, false);
                            }
                        }
                    }
                }
            }

            // Only the first event's condition is handled here; later events are armed when the
            // previous one finishes.
            if (eventClassArray[0].eventStartCondition == EventStartCondition.Time)
            {
                if (NetManager.inst != null)
                {
                    // Yields one frame per check until login completes.
                    while (!NetManager.inst.isLogin)
                    {
                        yield return null;
                    }
                }
                // For example, fixedTime 10 and a delay of 2 make FixedUpdate start event 0 at 12.
                eventStartTime = Time.fixedTime + eventClassArray[0].eventActionStartTime;
            }
            else if (eventClassArray[0].eventStartCondition == EventStartCondition.Triger)
            {
                // Passes this object, the method name "EventStart" and judgObjName to the trigger
                // component on trigerKeyObj.
                var triger = eventClassArray[0].trigerKeyObj.AddComponent<EvolutionDungionEventTriger>();
                triger.SetInfo(gameObject, "EventStart", eventClassArray[0].judgObjName);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    //イベント開始の通知先
    GameObject eventStartSendObject = null;
    string eventStartCallMethodName = null;
    /// <summary>
    /// The listener's method receives the index of each event as it starts.
    /// </summary>
    public void SetEventSendObject(GameObject obj,string method)
    {
        eventStartSendObject = obj;
        eventStartCallMethodName = method;
    }

    //イベント実行中か？
    bool eventInstructing = false;
    //イベント開始時間
    float eventStartTime;

    //演出カメラ
    public EventCameraComponent eventCamera;

    //演出カメラが発動・終了するイベントインデックス
    public int eventCameraStartingIndex;
    public int eventCameraEndingIndex;

    void Update()
    {
        // The flag starts one event and is cleared at once, so setting it again starts the next
        // one.
        if (nextEventStart)
        {
            EventStart();
            nextEventStart = false;
        }
    }

    void FixedUpdate()
    {
        int i = isEventedIndex + 1;
        if (i < eventClassArray.Length)
        {
            bool isFind = false;
            // eventStartTime here was set either by Start or when the previous event finished.
            if (!eventInstructing && eventClassArray[i].eventStartCondition == EventStartCondition.Time)
            {
                if (Time.fixedTime >= eventStartTime)
                {
                    EventStart();
                    isFind = true;
                }
            }
            else if (!eventInstructing && eventClassArray[i].eventStartCondition == EventStartCondition.KeyInput)
            {
                //何かキーが押されていたらイベント起動
                if (Input.anyKey)
                {
                    EventStart();
                    isFind = true;
                }
            }

            // EventStart() has already run one step of the event, so the continuation call below
            // is skipped for this step.
            if (isFind)
            {
                return;
            }

            //実行中のイベントを進める
            if (eventInstructing)
            {
                EventStart(i);
            }
        }
    }

    //イベント実際に起動
    void EventStart()
    {
        // Starts the next event whatever its start condition is.
        int i = isEventedIndex + 1;
        eventInstructing = true;

        if (i >= 0)
        {
            if (i < eventClassArray.Length)
            {
                if (eventStartSendObject != null)
                {
                    eventStartSendObject.SendMessage(eventStartCallMethodName, i);
                }
                // Action offsets are measured from this reset value; for a Time event with delay 2
                // that became due at 12, actions count from 14.
                eventStartTime = Time.fixedTime + eventClassArray[i].eventActionStartTime;
                EventStart(i);
            }
        }
    }

    public void EventStart(int startIndex)
    {
        // An out-of-range index stops the event loop instead of throwing.
        if (startIndex < 0 || startIndex >= eventClassArray.Length)
        {
            eventInstructing = false;
            return;
        }

        // Stays true only if every action of this event has already fired.
        bool isEvent = true;

        //演出カメラ
        if (eventCamera != null)
        {
            // The camera starts only when it is not already running and this is its starting
            // index.
            if (!eventCamera.IsEventing())
            {
                if (eventCameraStartingIndex == startIndex)
                {
                    eventCamera.EventStart();
                }
            }
        }

        var needEventData = eventClassArray[startIndex];
        var data = needEventData.actionDataArray;

        //アクションを起動
        for(int i = 0; i < data.Length; i++)
        {
            var unitData = data[i];

            // isActioning makes each action fire once; nothing here resets it.
            if (unitData.isActioning)
            {
                continue;
            }

            // For example, with eventStartTime 14 and actionStartTime 1.5, the action fires on the
            // first fixed step at or after 15.5.
            if (Time.fixedTime < eventStartTime + unitData.actionStartTime)
            {
                isEvent = false;
                continue;
            }

            unitData.isActioning = true;

            var type = unitData.actionType;
            switch (type)
            {
                case ActionType.Animation:
                    // An Animation action needs an Animation component on the target; an empty
                    // name does nothing.
                    if (unitData.animationName != string.Empty)
                    {
                        if (unitData.isCrossFade)
                        {
                            unitData.targetObject.GetComponent<Animation>().CrossFade(unitData.animationName);
                        }
                        else
                        {
                            unitData.targetObject.GetComponent<Animation>().Play(unitData.animationName);
                        }

                        // The queued clip cross-fades in after the current one ends.
                        if (unitData.queuedAnimationName != string.Empty)
                        {
                            //待機させるアニメーション
                            unitData.targetObject.GetComponent<Animation>().CrossFadeQueued(unitData.queuedAnimationName);
                        }
                    }

                    break;
                case ActionType.Destroy:
                    Destroy(unitData.targetObject);
                    break;
                case ActionType.Show:
                    CommonUtilBase.SetActiveRecursively(unitData.targetObject, true);
                    break;
                case ActionType.Hide:
                    CommonUtilBase.SetActiveRecursively(unitData.targetObject, false);
                    break;
                case ActionType.Not:
                    break;
            }
        }

        // The event ends only once every action has fired and fixedTime is strictly past
        // eventStartTime + allActionEndTime.
        if (!isEvent)
        {
            return;
        }

        if (Time.fixedTime <= eventStartTime + needEventData.allActionEndTime)
        {
            return;
        }

        //イベント終了
        isEventedIndex = startIndex;
        eventInstructing = false;

        // When a next event exists, the delay read here is that next event's own
        // eventActionStartTime.
        if (isEventedIndex + 1 < eventClassArray.Length)
        {
            eventStartTime = Time.fixedTime + eventClassArray[isEventedIndex + 1].eventActionStartTime;
        }

        if (eventCamera != null)
        {
            // The camera ends here only at its ending index and only for the Notice play type.
            if (eventCameraEndingIndex == startIndex)
            {
                if (eventCamera.playType == EventCameraComponent.PlayType.Notice)
                {
                    eventCamera.EventEnd();
                }
            }
        }
    }

    void OnDestroy()
    {
        //終了インデックスがイベントに無い場合はここで演出カメラを終了
        if (eventCameraEndingIndex < 0 || eventCameraEndingIndex >= eventClassArray.Length)
        {
            if (eventCamera != null)
            {
                eventCamera.EventEnd();
            }
        }
    }
}
