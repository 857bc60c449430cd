/*
 * Fills one row of a party member list and forwards clicks on it to a receiver chosen by the
 * caller. SetInfo stores the receiver, the method name and the optional member data. It then shows
 * either the member's name, level, job and login state or, for a null member, an empty-slot
 * caption. OnClick later uses that stored state to send a message by name, passing the member data
 * only when there is one.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// PT情報：各メンバー情報表示バー
/// </summary>
public class PartyMemberInfoBar : MonoBehaviour
{
	[SerializeField]
	private UILabel NameLabel;
	[SerializeField]
	private UILabel LevelLabel;
	[SerializeField]
	private UILabel JobLabel;
	[SerializeField]
	private UILabel LoginLabel;
	[SerializeField]
	private UILabel LevelTextLabel;
	[SerializeField]
	private UISprite LeaderMarkSprite;

	/// <summary>
	/// Null marks an empty slot; OnClick relies on this to choose which message form to send.
	/// </summary>
	private PartyMemberInfo? MemberInfo;
	private GameObject eventReceiver;
	private string callWhenSelected;

	/// <summary>
	/// Opaque green used for the local player's own row.
	/// </summary>
	private readonly Color32 MY_INFO_COLOR = new Color32( 0, 0xFF, 0, 0xFF );

	/// <summary>
	/// バーの設定
	/// </summary>
	/// <param name="in_eventReceiver"></param>
	/// <param name="callName"></param>
	/// <param name="in_memberInfo"></param>
	/// <param name="isLeader"></param>
	public void SetInfo( GameObject in_eventReceiver, string callName, PartyMemberInfo? in_memberInfo, bool isLeader )
	{
		eventReceiver = in_eventReceiver;
		callWhenSelected = callName;

		MemberInfo = in_memberInfo;
		// The leader mark is set whether or not a member is present.
		LeaderMarkSprite.enabled = isLeader;

		if( ( MemberInfo == null ) == false )
		{
			// All labels are re-enabled because an earlier call for an empty slot may have hidden
			// them.
			NameLabel.enabled = true;
			LevelLabel.enabled = true;
			JobLabel.enabled = true;
			LoginLabel.enabled = true;
			LevelTextLabel.enabled = true;

			NameLabel.text = MemberInfo.Value.name;
			LevelLabel.text = MemberInfo.Value.lv.ToString();
			JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName( MemberInfo.Value.jobNo );

			PartyMemberInfo memberInfo = MemberInfo.Value;

			// ログインしているなら
			if( memberInfo.logined )
			{
				StringBuilder builder = new StringBuilder();

				// For example, a member on channel 3 shows "：3", with the auto-hunt text appended
				// after a space when autohunt_status is 1.
				builder.Append( "：" );
				builder.Append( MemberInfo.Value.login_channel );

				int autoHuntStatus = MemberInfo.Value.autohunt_status;

				// オートの状態なら
				if( autoHuntStatus == 1 )
				{
					builder.Append( " " ).Append( StringTable.GetStringTable( StringTable.TableData.common_techLog_t_5 ) );
				}

				LoginLabel.text = builder.ToString();
			}
			// ログインしていないなら
			else
			{
				LoginLabel.text = StringTable.GetStringTable( StringTable.TableData.partyPanel_t_11 );
			}

			// The local player's row is tinted and its collider disabled, so it can't be clicked
			// and OnClick doesn't fire for it.
			if( memberInfo.playerNo == PlayerController.inst.fieldPlayer.playerNo )
			{
				SetColor( MY_INFO_COLOR );
				GetComponent<Collider>().enabled = false;
			}
			else
			{
				SetColor( Color.white );
				GetComponent<Collider>().enabled = true;
			}
		}
		else
		{
			// Empty slots stay clickable; only the name label remains visible, showing a fixed
			// caption.
			SetColor( Color.white );
			GetComponent<Collider>().enabled = true;

			NameLabel.enabled = true;
			NameLabel.text = StringTable.GetStringTable( StringTable.TableData.channelChange_t_11 );
			LevelLabel.enabled = false;
			JobLabel.enabled = false;
			LoginLabel.enabled = false;
			LevelTextLabel.enabled = false;
		}
	}

	/// <summary>
	/// 判定する時に呼ばれる
	/// </summary>
	private void OnClick()
	{
		if( MemberInfo != null )
		{
			// SendMessage calls the method named by callWhenSelected on the receiver's components;
			// DontRequireReceiver keeps a missing method from raising an error.
			eventReceiver.SendMessage( callWhenSelected, MemberInfo.Value, SendMessageOptions.DontRequireReceiver );
		}
		else
		{
			eventReceiver.SendMessage( callWhenSelected, SendMessageOptions.DontRequireReceiver );
		}
	}

	/// <summary>
	/// 名前の色を変更する
	/// </summary>
	/// <param name="color"></param>
	private void SetColor( Color32 color )
	{
		// Hidden labels are tinted too, so they already have the right colour when shown again.
		NameLabel.color = color;
		LevelLabel.color = color;
		JobLabel.color = color;
		LoginLabel.color = color;
		LevelTextLabel.color = color;
	}
}
