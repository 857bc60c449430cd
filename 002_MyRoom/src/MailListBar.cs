/*
 * Fills one row of a mail list from a MailInfo. Assigning the MailInfo property sets the name and
 * subject labels, picks the status and attachment icons by mail group and enables the row's
 * collider. NotExist blanks the row and disables the collider. SetInfo only assigns the property
 * and then re-enables the collider.
 */
using UnityEngine;
public class MailListBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_SubjectLabel;

	[SerializeField]
	private UISprite m_Icon1Sprite;

	[SerializeField]
	private UISprite m_Icon2Sprite;

	[SerializeField]
	private Collider		m_Collider ;

	private MailInfo m_MailInfo ;
	public MailInfo MailInfo
	{
		get{ return m_MailInfo ; }
		set
		{
			m_MailInfo = value ;

			m_Collider.enabled = true;

			m_SubjectLabel.text = StringTable.GetStringTable((StringTable.TableData)2496)+m_MailInfo.title;


			// Guild-received and system mails share one branch: their first icon shows the failed
			// or conserved state, and the second icon is always hidden.
			if(m_MailInfo.group == MailGroup.GuildReceive || m_MailInfo.group == MailGroup.SYSTEM)
			{
				if(m_MailInfo.group == MailGroup.GuildReceive)
				{
					m_NameLabel.text = StringTable.GetStringTable((StringTable.TableData)2495)+m_MailInfo.player_name;
				}
				else if(m_MailInfo.group == MailGroup.SYSTEM)
				{
					m_NameLabel.text = StringTable.GetStringTable((StringTable.TableData)2495)+StringTable.GetStringTable((StringTable.TableData)2525);
				}


				// is_failed is checked first, so a mail that is both failed and conserved shows
				// the failed icon.
				if(m_MailInfo.is_failed)
				{
					m_Icon1Sprite.enabled = true;

					m_Icon1Sprite.spriteName = "LC_18_mail_icon_disclosure";
				}
				else if(m_MailInfo.is_conserve)
				{
					m_Icon1Sprite.enabled = true;

					m_Icon1Sprite.spriteName = "LC_18_mail_icon_save";
				}
				else
				{
					m_Icon1Sprite.enabled = false;
				}

				m_Icon2Sprite.enabled = false;
			}
			else
			{
				m_NameLabel.text = StringTable.GetStringTable((StringTable.TableData)2540)+m_MailInfo.player_name;


				// Unread is checked before protected, so an unread protected mail shows the unread
				// icon.
				if( !m_MailInfo.is_already_read )
				{
					m_Icon1Sprite.enabled = true;

					m_Icon1Sprite.spriteName = "LC_18_mail_icon_event";
				}
				else if( m_MailInfo.protected_flg )
				{
					m_Icon1Sprite.enabled = true;

					m_Icon1Sprite.spriteName = "LC_18_mail_icon_system";
				}
				else
				{
					m_Icon1Sprite.enabled = false;
				}


				// アイテム付きメールの場合はアイコンを差し替える
				if( m_MailInfo.appended_item_no > 0 && m_MailInfo.appended_item_count > 0 )
				{
					m_Icon2Sprite.enabled = true;

					m_Icon2Sprite.spriteName = "guild_icon_mailtreasurebox" ;
				}
				else
				{
					m_Icon2Sprite.enabled = false;
				}
			}
		}
	}



	public void SetInfo(GameObject in_eventReceiver, string callName, MailInfo info)
	{
		MailInfo = info;
		
		m_Collider.enabled = true;
	}


	/// <summary>
	/// Shows a placeholder row: the name label gets a fixed table string, and disabling the
	/// collider stops hits on the empty row.
	/// </summary>
	public void NotExist()
	{
		m_NameLabel.text = StringTable.GetStringTable((StringTable.TableData)2489);

		m_SubjectLabel.text = string.Empty;

		m_Icon1Sprite.enabled = false;

		m_Icon2Sprite.enabled = false;

		m_Collider.enabled = false;
	}
}
