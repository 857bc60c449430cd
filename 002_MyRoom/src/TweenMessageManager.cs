/*
 * Queues three kinds of popup messages (apply, inspection and achievement) and shows them on the
 * system UI layer one at a time. Callers add entries through the Add methods. Each frame, Update
 * checks whether anything is showing; if nothing is and that message kind permits it, Update
 * starts a coroutine that empties the matching queue. While a popup exists, its "now" field is
 * set, and the coroutine waits until the popup's GameObject is gone. Apply messages are checked
 * first, then inspection, then achievement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenMessageManager : MonoBehaviour
{
	const string APPLY_UI_PATH	= "UGUI/TweenMessage/ApplyMessage";
	const string ACHIEVE_UI_PATH = "UGUI/TweenMessage/AchieveMessage";
	const string INSPECTION_UI_PATH = "UGUI/TweenMessage/InspectionMessage";
	const string CONST_INSPECTION_MESSAGE_DISPTIME = "InspectionMessageDispTime";

	private Queue<ApplyMessage.Info> messageQueue			= new Queue<ApplyMessage.Info>();
	private Queue<AchieveMessage.Info> achieveMessageQueue	= new Queue<AchieveMessage.Info>();
	private Queue<InspectionMessage.Info> inspInfoQueue		= new Queue<InspectionMessage.Info>();
	/// <summary>
	/// These nullable fields double as "showing" flags: Update returns while any is set, so popups
	/// of different kinds never overlap.
	/// </summary>
	private ApplyMessage.Info?			nowDispMessage		= null;
	private AchieveMessage.Info? 		nowAchieveMessage 	= null;
	private InspectionMessage.Info? 	nowInspMessage 		= null;
	private GameObject					applyMessagePre;
	private GameObject					achieveMessagePre;
	private GameObject					inspMessagePrefab;
	private float						inspMessageDispTime;

	private static TweenMessageManager instance;
	public static TweenMessageManager Instance
	{
		get
		{
			// A destroyed component converts to false here, so a new host object is created both
			// on first use and after the old one is destroyed; AddComponent runs Awake, which
			// loads the prefabs.
			if (!instance)
			{
				GameObject obj = new GameObject();
				instance = obj.AddComponent<TweenMessageManager>();
			}
			return instance;
		}
	}

	void Awake()
	{
		messageQueue		= new Queue<ApplyMessage.Info>();
		achieveMessageQueue	= new Queue<AchieveMessage.Info>();

		applyMessagePre  	= (GameObject)Resources.Load(APPLY_UI_PATH);
		achieveMessagePre   = (GameObject)Resources.Load(ACHIEVE_UI_PATH);
		inspMessagePrefab	= (GameObject)Resources.Load(INSPECTION_UI_PATH);
		inspInfoQueue		= new Queue<InspectionMessage.Info>();
		inspMessageDispTime = 3.0f;
		// TryParse writes 0 to the field when the first value fails to parse, so the 3-second
		// default must be restored afterwards.
		if( float.TryParse( GlobalResources.GLOBAL_RESOURCES.constData.Find(CONST_INSPECTION_MESSAGE_DISPTIME).value[0] ,out inspMessageDispTime ) == false )
		{
			inspMessageDispTime = 3.0f;
		}
	}

	void Update()
	{
		//表示中
		if(nowDispMessage != null || nowAchieveMessage != null || nowInspMessage != null)	{ return; }
		//通常メッセージ
		else if(messageQueue.Count > 0 && ApplyMessage.IsPermit())
		{
			StartCoroutine(MessageCreate());
		}
		//点検メッセージ
		else if( inspInfoQueue.Count > 0 && InspectionMessage.IsPermit() )
		{
			StartCoroutine(InspectionMessageCreate());
		}
		//実績メッセージ
		else if(achieveMessageQueue.Count > 0 && AchieveMessage.IsPermit())
		{
			StartCoroutine(AchievementMessageCreate());
		}
	}

	//メッセージ追加
	public void AddMessageQueue(ApplyMessage.Info info)
	{
		// WvW messages are always queued. Any other message is dropped if one of the same type is
		// showing, or if one with the same type and text is already queued.
		if(info.type != ApplyMessage.TYPE.WvW)
		{
			if( nowDispMessage != null && nowDispMessage.Value.type == info.type )	{ return; }
			else if(FindIsType(info))						{ return; }
		}
		messageQueue.Enqueue(info);
	}

	//実績メッセージ追加
	public void AddAchieveQueue(AchieveMessage.Info info)
	{
		achieveMessageQueue.Enqueue(info);
	}

	public void AddInspectionQueue(int oldIndex, int newIndex)
	{
		if( GameSystemBase.InspectionDispEnable == false ) { return; }

		// An unchanged index produces no message.
		if( oldIndex == newIndex ) { return; }
		InspectionMessage.Info info = new InspectionMessage.Info();
		info.oldIndex = oldIndex;
		info.newIndex = newIndex;
		inspInfoQueue.Enqueue(info);
	}



	private bool FindIsType(ApplyMessage.Info info)
	{
		foreach( ApplyMessage.Info el in messageQueue)
		{
			if(el.type == info.type && el.message == info.message)
			{
				return true;
			}	
		}
		return false;
	}


	//********************************************
	//通常メッセージ生成
	//********************************************
	IEnumerator MessageCreate()
	{
		while(true)
		{
			// Update starts this only when the queue is non-empty, so Dequeue cannot fail. Because
			// the loop continues while items remain, including ones added during display, apply
			// messages keep priority over the other kinds until the queue is empty.
			nowDispMessage			= messageQueue.Dequeue();
			ApplyMessage message	= UGUI.UIUtil.CreateUI<ApplyMessage>(applyMessagePre,UGUI.CanvasManager.Layer.System);
			message.SetMessage(nowDispMessage.Value);
			yield return WaitUntilMessageDestroy(message.gameObject);
			nowDispMessage			= null;
			if(messageQueue.Count <= 0) { break; }
		}
	}

	//********************************************
	//実績メッセージ生成
	//********************************************
	IEnumerator AchievementMessageCreate()
	{
		
		while(true)
		{
			nowAchieveMessage					= achieveMessageQueue.Dequeue();
			AchieveMessage message				= UGUI.UIUtil.CreateUI<AchieveMessage>(achieveMessagePre,UGUI.CanvasManager.Layer.System);
			message.SetMessage(nowAchieveMessage.Value);
			yield return WaitUntilMessageDestroy(message.gameObject);
			nowAchieveMessage 					= null;
			if(achieveMessageQueue.Count <= 0) { break; }
		}
	}


	//********************************************
	//点検メッセージ生成
	//********************************************
	IEnumerator InspectionMessageCreate()
	{
		while(true)
		{
			nowInspMessage						= inspInfoQueue.Dequeue();
			InspectionMessage message			= UGUI.UIUtil.CreateUI<InspectionMessage>(inspMessagePrefab,UGUI.CanvasManager.Layer.System);
			message.SetMessage(nowInspMessage.Value,inspMessageDispTime);
			yield return WaitUntilMessageDestroy( message.gameObject );
			nowInspMessage 						= null;
			if( inspInfoQueue.Count <= 0 ) { break; }
		}
	}

	/// <summary>
	/// This polls once per frame. If the login drops, the popup is destroyed at once, so remaining
	/// queued messages are each created and removed immediately, and the queue still empties.
	/// </summary>
	IEnumerator WaitUntilMessageDestroy(GameObject messageObj)
	{
		while(true)
		{
			if(!messageObj) break;
			if(!NetManager.inst.isLogin)
			{
				Destroy(messageObj);
				messageObj = null;
				break;
			}
			yield return null;
		}
		yield break;
	}
}
