/*
 * A tutorial message window that shows text page by page. Create loads a prefab under the
 * bottom-left anchor and keeps it in the static inst, SetMessage splits the text into pages and
 * shows the first, and each click runs ClickTask to show the next page. A page containing a marker
 * string is shown as a slide image instead: the window hides and waits until that image object is
 * gone.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialPagedMessageWindow : MonoBehaviour
{
	public static TutorialPagedMessageWindow inst;

	[SerializeField]
	private UITextList messageTextList;
	[SerializeField]
	private UISprite backGround;
	[SerializeField]
	private UISprite arrowMark;

	private string[] messageAry;
	private int nowPage;

	private readonly string WWW_PATH = Module.gxo<string>(2617743862u);

	public static bool IsCreate()
	{
		return inst != null;
	}

	public static TutorialPagedMessageWindow Create()
	{
		GameObject original = (GameObject)Resources.Load(Module.gxm<string>(167728927u));
		GameObject gameObject = NGUITools.AddChild(UIManager.AnchorBottomLeft.gameObject, original);

		TutorialPagedMessageWindow.inst = gameObject.GetComponent<TutorialPagedMessageWindow>();

		Vector3 vector = TutorialPagedMessageWindow.inst.backGround.transform.localScale;
		// Centers the window horizontally, e.g. root width 960 and background width 800 give x =
		// 80.
		vector.x = (GameSystemBase.UIRootWidth - vector.x) / 2f;
		vector.y += 80f;

		Vector3 position = gameObject.transform.position;
		vector.z = position.z;

		TutorialPagedMessageWindow.inst.transform.localPosition = vector;

		return TutorialPagedMessageWindow.inst;
	}

	public void SetMessage(string msg)
	{
		msg = msg.Replace(Module.gxl<string>(4063827259u), Module.gxn<string>(4258195577u));
		// StringSplitOptions.None keeps empty pieces, so there is always at least one page.
		this.messageAry = msg.Split(new string[]
		{
			Module.gxp<string>(4027206568u)
		}, StringSplitOptions.None);
		this.nowPage = 0;
		this.messageTextList.Clear();
		// The post-increment leaves nowPage at 1, the index of the next page a click will show.
		this.messageTextList.Add(this.messageAry[this.nowPage++]);
	}

	private void OnClick()
	{
		this.StartCoroutine(this.ClickTask());
	}

	private IEnumerator ClickTask()
	{
		if (this.nowPage < this.messageAry.Length)
		{
			bool isEnableTouch = true;
			// Runs through consecutive image pages but stops after showing one text page.
			while (isEnableTouch && this.nowPage < this.messageAry.Length)
			{
				string str = this.messageAry[this.nowPage];
				if (str.Contains(Module.gxn<string>(2113821474u)))
				{
					CommonUtilBase.SetActiveRecursively(this.backGround.gameObject, false);
					CommonUtilBase.SetActiveRecursively(this.messageTextList.gameObject, false);
					CommonUtilBase.SetActiveRecursively(this.arrowMark.gameObject, false);
					// The collider is turned off so clicks made while an image is shown can't
					// start a second ClickTask.
					TutorialPagedMessageWindow.inst.GetComponent<BoxCollider>().enabled = false;

					string path = this.WWW_PATH + this.GetImagePath(str);
					GameObject slideImage = CommonApiBase.CreateUi(Module.gxn<string>(3760077192u), Module.gxp<string>(410775989u));
					this.StartCoroutine(slideImage.GetComponent<TutorialSlideImage>().SetPath(path));

					// A destroyed Unity object compares as false, so this loop waits until the
					// slide image is destroyed.
					while (slideImage)
					{
						yield return null;
					}

					this.nowPage++;
					if (this.messageAry.Length > this.nowPage)
					{
						isEnableTouch = true;
					}
					else
					{
						UnityEngine.Object.Destroy(this.gameObject);
					}
				}
				else
				{
					CommonUtilBase.SetActiveRecursively(this.backGround.gameObject, true);
					CommonUtilBase.SetActiveRecursively(this.messageTextList.gameObject, true);
					this.messageTextList.Clear();
					this.messageTextList.Add(str);
					this.nowPage++;
					isEnableTouch = false;
				}
			}
			TutorialPagedMessageWindow.inst.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			// Clicking after the last page closes the window.
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}

	private string GetImagePath(string str)
	{
		string result = str;
		result = result.Replace(Module.gxn<string>(2113821474u), string.Empty);
		result = result.Replace(Module.gxo<string>(1279238223u), string.Empty);
		return result;
	}

	public static void WindowDestroy()
	{
		// Also clears inst, so IsCreate returns false afterwards.
		UnityEngine.Object.Destroy(TutorialPagedMessageWindow.inst.gameObject);
		TutorialPagedMessageWindow.inst = null;
	}
}
