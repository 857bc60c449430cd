/*
 * Holds one mail as a value type, so assignment copies every field. The constructor fills the
 * group, number, text, category, JSON parameter, creation time and the receive, open and send
 * state fields.
 */
using System;

/// <summary>
/// One mail of a mail box, as the mail lists send it, or a draft or failed send kept on the
/// device (is_conserve).
/// </summary>
public struct MailInfo
{
	public MailGroup group;
	public long mail_no;
	public int player_no;
	public string player_name;
	public string title;
	public string messsage;
	public bool protected_flg;
	public int appended_item_no;
	public int appended_item_count;
	public bool is_already_read;
	public DateTime create_time;
	public int src_append_item_no;
	public bool multi_post_flg;
	public int category_no;
	public string json_param;
	public bool is_receive;
	public int receive_check;
	public int open_check;
	public bool is_send;
	public int receive_state;
	public bool is_sent;
	public bool is_conserve;
	public bool is_failed;
	public bool isConverseAttachmentMail;

	public MailInfo(MailGroup group, long mail_no, string title, string messsage, int category_no, string json_param, bool is_receive, int receive_check, int open_check, bool is_send, DateTime create_time, int receive_state, bool is_sent, bool is_conserve, bool is_failed, bool isConverseAttachmentMail)
	{
		// A struct constructor must assign every field before it returns. Clearing the whole value
		// first leaves the fields not passed in at their defaults: player_no and the appended item
		// numbers at 0, player_name null, and protected_flg, is_already_read and multi_post_flg
		// false.
		this = default(MailInfo);
		this.group = group;
		this.mail_no = mail_no;
		this.title = title;
		this.messsage = messsage;
		this.category_no = category_no;
		this.json_param = json_param;
		this.is_receive = is_receive;
		this.receive_check = receive_check;
		this.open_check = open_check;
		this.is_send = is_send;
		this.create_time = create_time;
		this.receive_state = receive_state;
		this.is_sent = is_sent;
		this.is_conserve = is_conserve;
		this.is_failed = is_failed;
		this.isConverseAttachmentMail = isConverseAttachmentMail;
	}
}
