/*
 * A timed message panel that fades in, stays visible for a set time, then fades out and removes
 * itself; subclasses set the times before calling Display.
 */
using System.Collections;
using UGUI;
using UnityEngine;
using UnityEngine.UI;

public class TweenMessageBase : MonoBehaviour
{
    [SerializeField]
    private Button backGroundButton;

    private float fadeTime;

    private float dispTime;

    protected virtual void Awake()
    {
        backGroundButton.onClick.AddListener(OnClick);
    }

    /// <summary>
    /// Both times stay zero unless this is called before Display.
    /// </summary>
    protected void SetTimes(float fadeTime, float dispTime)
    {
        this.fadeTime = fadeTime;
        this.dispTime = dispTime;
    }

    protected void Display()
    {
        StartCoroutine(DisplayTask());
    }

    private IEnumerator DisplayTask()
    {
        yield return UIUtil.Display(gameObject, fadeTime);

        yield return new WaitForSeconds(dispTime);
        // Hide receives a callback that destroys this panel's GameObject.
        yield return UIUtil.Hide(() => { Destroy(gameObject); }, gameObject, fadeTime);

    }

    private void OnClick()
    {
        StartCoroutine(OnClickTask());
    }

    /// <summary>
    /// Runs when the background button is clicked; subclasses override it, since the base does
    /// nothing.
    /// </summary>
    protected virtual IEnumerator OnClickTask()
    {
        yield break;
    }
}
