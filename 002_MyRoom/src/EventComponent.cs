/*
 * Runs one delayed action on its GameObject (play animations, destroy, show or hide) for a start
 * or end event. actionData is indexed by EventMode, so element 0 is the start action and element 1
 * the end action. EventStart records the mode and the time, and FixedUpdate carries out the
 * matching action once its delay has passed, then returns to the idle mode.
 */
using UnityEngine;

[AddComponentMenu("Event/EventComponent")]
public class EventComponent : MonoBehaviour
{
    public enum ActionType
    {
        Animation,
        Destroy,
        Show,
        Hide,
        Not,
    }

    public enum EventMode
    {
        Start,
        End,
        Not,
    }

    [System.Serializable]
    public class ActionObjectData
    {
        public ActionType actionType;
        public float actionStartTime;
        public string animationName = string.Empty;
        public string queuedAnimationName = string.Empty;
    }

    private bool isActioning;
    private float eventStartTime;
    private EventMode eventMode = EventMode.Not;

    /// <summary>
    /// Indexed by the integer value of EventMode: Start is 0 and End is 1.
    /// </summary>
    public ActionObjectData[] actionData = new ActionObjectData[2];

    // Use this for initialization
    void Awake()
    {
        if (actionData.Length > 0)
        {
            // When the start action is Show, the object begins hidden so that the action can
            // reveal it.
            if (actionData[0].actionType == ActionType.Show)
            {
                if (gameObject.activeInHierarchy)
                {
                    CommonUtilBase.SetActiveRecursively(gameObject, false);
                }
            }
        }
    }

    public void EventStart(EventMode mode)
    {
        if (isActioning)
        {
            return;
        }
        // A mode with no matching entry is ignored; with two entries, Not (2) always returns here.
        if((int)mode >= actionData.Length)
        {
            return;
        }

        this.eventMode = mode;
        this.eventStartTime = Time.fixedTime;
    }

    public void EventStart(EventMode mode, EventComponentManager manager)
    {
        if (isActioning)
        {
            return;
        }
        if ((int)mode >= actionData.Length)
        {
            return;
        }

        // A hidden object gets no FixedUpdate, so the manager is handed the reveal and its delay.
        if (actionData[(int)mode].actionType == ActionType.Show)
        {
            manager.ObjectShowExec(gameObject, actionData[(int)mode].actionStartTime);
        }
        this.eventMode = mode;
        this.eventStartTime = Time.fixedTime;
    }

    void FixedUpdate()
    {
        if (eventMode == EventMode.Not)
        {
            return;
        }

        var data = actionData[(int)eventMode];

        // Fires once when the delay from eventStartTime has passed; a delay of 0 fires on the
        // first fixed step.
        if (!this.isActioning && Time.fixedTime >= this.eventStartTime + data.actionStartTime)
        {
            isActioning = true;

            switch (data.actionType)
            {
                case ActionType.Destroy:
                    // Destroy takes effect at the end of the frame, so the lines after the switch
                    // still run.
                    Destroy(gameObject);
                    break;
                case ActionType.Animation:
                    if (data.animationName != string.Empty)
                    {
                        GetComponent<Animation>().CrossFade(data.animationName);
                        if (data.queuedAnimationName != string.Empty)
                        {
                            GetComponent<Animation>().CrossFadeQueued(data.queuedAnimationName);
                        }
                    }
                    break;

                case ActionType.Show:
                    CommonUtilBase.SetActiveRecursively(gameObject, true);
                    break;
                case ActionType.Hide:
                    CommonUtilBase.SetActiveRecursively(gameObject, false);
                    break;
                case ActionType.Not:
                    break;
                default:
                    break;
            }

            isActioning = false;
            // Returning to Not makes the action one-shot until EventStart is called again.
            eventMode = EventMode.Not;
        }
    }
}
