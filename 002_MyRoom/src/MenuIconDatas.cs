/*
 * Tracks which menu icons are currently present as a set of IconKind values and announces each
 * change through UnityEvents that listeners subscribe to. AddIcon and DeleteIcon skip duplicate or
 * absent kinds, so their events fire only on real changes. DeleteAllIcon empties the set with one
 * event instead of per-kind deletes. The class also holds a flag for showing the emotion-shortcut
 * description, seeded from PlayerPrefs, plus field and quest numbers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MenuIconDatas
{
    public class IconEvent : UnityEvent<IconKind> { }

    public class IconSwitchEvent : UnityEvent<IconKind, IconKind> { }
	
	public class AllIconEvent : UnityEvent {}

    /// <summary>
    /// Values count up from Mail = 0, so All is 21; inserting a member mid-list renumbers every one
    /// after it. All is an ordinary kind here and DeleteAllIcon does not use it.
    /// </summary>
    public enum IconKind : byte
    {
        Mail = 0,
        Apply,
        Achieve,
        FreeGacha,
        Sale,
        WvWReturn,
        WvWCircumstances,
        WvWFixedChat,
        LevelUp,
        Quest,
        GuildRoomEdit,
        EmotionShortCutOn,
        EmotionShortCutOff,
        TutorialVideo,
        Description,
        HomeReturn,
        QuestAccept,
		MyRoomEdit,
        PortraitChat,
		LoginBonus,
        QuestReport,
        All,
        Achievement,
        SkillDevelopment,
        Ranking,
        ClearTimeAttackRanking,
        VoodooCardGacha,
        Collection,
        Missions,
        MonthlyMissions,
        NekomataStore,
        Loot,
        ElunasHoroscopes_Background,
        ElunasHoroscopes_CharacterCoatColors,
        LoginBonus_Time,
        LoginBonus_Day,
        Shop_DivaSkill,
        ObjectUnlock,
        OnlineBonus,
        ShugoUseMedal,
        RoomStyleEdit,
    }


    private IconEvent _onIconAdd = new IconEvent();

    public virtual IconEvent onIconAdd { get { return this._onIconAdd; } }

    private IconEvent _onIconDelete = new IconEvent();

    public virtual IconEvent onIconDelete { get { return this._onIconDelete; } }

	private AllIconEvent _onAllIconDelete = new AllIconEvent();

	public virtual AllIconEvent onAllIconDelete { get { return this._onAllIconDelete; } }

    private IconSwitchEvent _onIconImageSwitch = new IconSwitchEvent();

    public virtual IconSwitchEvent onIconImageSwitch { get { return this._onIconImageSwitch; } }

    private List<IconKind> iconExistData { get; set; }

    /// <summary>
    /// Each call returns a fresh copy, so callers can change it without touching the tracked set,
    /// and later adds or deletes do not appear in it.
    /// </summary>
    public List<IconKind> iconExistDataList { get { return new List<IconKind>(iconExistData); } }

    public bool isShowEmotionShortcutDesc { get; set; }

    public int fieldNo { get; set; }

    public int questNo { get; set; }

    public MenuIconDatas()
    {
        iconExistData = new List<IconKind>();
        // The description shows when the stored value is 0 or the key is missing; any other stored
        // value hides it.
        isShowEmotionShortcutDesc = PlayerPrefs.GetInt(Constants.PlayerPrefsKey.SHOW_EMOTION_SHORTCUT_DESC, 0) == 0;
    }

    public void AddIcon(IconKind kind) {
        // Repeated adds are dropped, keeping the list a set, so onIconAdd fires at most once per
        // kind until it is deleted.
        if(IsExistIcon(kind)){ return; }
        iconExistData.Add(kind);
        onIconAdd.Invoke(kind);
    }

    public void DeleteIcon(IconKind kind) {
        // Deleting a kind that is not present does nothing and raises no event.
        if (!IsExistIcon(kind)) { return; }
        iconExistData.Remove(kind);
        onIconDelete.Invoke(kind);
    }

    public bool IsExistIcon(IconKind kind) {
        return iconExistData.Contains(kind);
    }

    public void DeleteAllIcon()
    {
        // Listeners get a single onAllIconDelete, never one onIconDelete per kind, and it fires
        // even when the list was already empty.
        iconExistData.Clear();
        onAllIconDelete.Invoke();
    }
}
