/*
 * Toggle button that shows or hides one chat type in the chat log. Awake picks the chat type from
 * the GameObject's name and reads its current enabled state from GameSystem.inst.chatDatas. Each
 * click flips the state, retints the button and reports the new state back through DispChange,
 * which keeps the button and the chat data in step.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 会話ログ内のトグルフィルターボタン用クラス
/// </summary>
public class DispListButton : MonoBehaviour
{
    /// <summary>
    /// Set once in Awake. category_bit reads it, so neither is usable before Awake runs.
    /// </summary>
    public ChatTypeInfo chatTypeInfo { get; private set; }

	[SerializeField]
	private UILabel m_buttonLabel;

	[SerializeField]
	private UISlicedSprite m_buttonBack;

    private bool m_dispOnOffFlag = true;
	/// <summary>
	/// Shared by all instances and built on the first GetChatType call. It maps seven object names
	/// to the switch indices 0 to 6.
	/// </summary>
	private static Dictionary<string, int> s_chatTypeIndexByName;

    /// <summary>
    /// Grey tint for the off state; the on state uses white.
    /// </summary>
    private Color m_color = new Color(0.6f, 0.6f, 0.6f);

    public bool dispOnOffFlag
    {
        get { return m_dispOnOffFlag; }
        set
        {
            m_dispOnOffFlag = value;
            if (m_dispOnOffFlag)
            {
                m_buttonBack.color = Color.white;
            }
            else
            {
                m_buttonBack.color = m_color;
            }
        }
    }

    public int category_bit
    {
        get
        {
            return this.chatTypeInfo.maslBit;
        }
    }

    private void Awake()
    {
        chatTypeInfo = this.GetChatType(base.gameObject);
        // The initial state comes from the chat data. This overrides the field's true default and
        // sets the tint to match.
        this.dispOnOffFlag = GameSystem.inst.chatDatas.TypeEnabled(this.category_bit);
    }

    private void OnClick()
    {
        this.dispOnOffFlag = !this.dispOnOffFlag;
        GameSystem.inst.chatDatas.DispChange(this.chatTypeInfo.type, this.dispOnOffFlag);
    }

    private ChatTypeInfo GetChatType(GameObject component)
    {
        string name = component.name;
        if (name != null)
        {
            if (DispListButton.s_chatTypeIndexByName == null)
            {
                DispListButton.s_chatTypeIndexByName = new Dictionary<string, int>(7)
				{

					{
                		Module.gxo<string>(3868216769u),
						0
					},

					{
                		Module.gxm<string>(399452967u),
						1
					},

					{
                		Module.gxl<string>(2323781387u),
						2
					},

					{
                		Module.gxn<string>(2161053880u),
						3
					},

					{
                		Module.gxo<string>(3975697684u),
						4
					},

					{
                		Module.gxo<string>(1083724576u),
						5
					},

					{
                		Module.gxp<string>(1980120897u),
						6
					},
				};
            }
            int v_ct;
            if (DispListButton.s_chatTypeIndexByName.TryGetValue(name, out v_ct))
            {
                switch (v_ct)
                {
                    case 0:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
                    case 1:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.ALLIANCE);
                    case 2:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.SHOUT);
                    case 3:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.PARTY);
                    case 4:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.GUILD);
                    case 5:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.WHIS);
                    case 6:
                        return ChatTypeInfo.GetChatTypeInfo(ChatType.SYSTEM);
                }
            }
        }
        // Reached for a null name or for one not in the map, so an unrecognised button acts as the
        // SAY filter.
        return ChatTypeInfo.GetChatTypeInfo(ChatType.SAY);
    }
}
