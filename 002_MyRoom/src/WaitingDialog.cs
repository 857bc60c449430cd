/*
 * Shows a waiting message whose label grows by one dot character per interval and returns to the
 * plain text after the maximum count. Create builds the dialog and sets its text and timing before
 * Start copies the text into the label. SetModal stretches the collider over the UI root area and
 * moves the dialog forward in z.
 */
using UnityEngine;

public class WaitingDialog : MonoBehaviour
{
    [SerializeField] UILabel msgLabel;
    [SerializeField] private BoxCollider boxCollider;

    float timer;
    int dotCnt;
    public string baseText { get; set; }

    int _maxDotNum;
    float _updateIniterval;
    string _dotChar;

    public int maxDotNum { set { _maxDotNum = value; } }
    public float updateInterval { set { _updateIniterval = value; } }
    public string dotChar { set { _dotChar = value; } }

    /// <summary>
    /// These values must be set before Start runs, because Start copies baseText into the label.
    /// </summary>
    public static WaitingDialog Create(string baseText, string dotChar = ".", float updateInterval = 0.7f, int maxDot = 4)
    {
        var dialog = CommonApiBase.CreateUi("WaitingDialog", "Dialog/WaitingDialog").GetComponent<WaitingDialog>();
        dialog.baseText = baseText;
        dialog.dotChar = dotChar;
        dialog.maxDotNum = maxDot;
        dialog.updateInterval = updateInterval;

        return dialog;
    }

    // Use this for initialization
    void Start()
    {
        timer = 0f;
        msgLabel.text = baseText;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;

        if (_updateIniterval < timer)
        {
            timer = 0f;
            dotCnt++;

            // With the defaults of 0.7 and 4, the label shows up to four dots, then returns to the
            // base text on the fifth tick, so one cycle lasts about 3.5 seconds.
            if (dotCnt > _maxDotNum)
            {
                // リセットする
                msgLabel.text = baseText;
                dotCnt = 0;
            }
            else
            {
                msgLabel.text += _dotChar;
            }
        }
    }

    public void SetModal()
    {
        // Background適応
        boxCollider.size = new Vector3(GameSystemBase.UIRootWidth, GameSystemBase.UIRootHeight, 1f);

        var pos = this.gameObject.transform.position;
        // Multiplying by the world z scale keeps this offset in proportion to the scale of the UI
        // hierarchy.
        pos.z = -595f * gameObject.transform.lossyScale.z;
        gameObject.transform.position = pos;
    }

    public void Destroy()
    {
        // Destroys the whole GameObject, not just this component, so the label and collider go
        // with it.
        Destroy(this.gameObject);
    }
}
