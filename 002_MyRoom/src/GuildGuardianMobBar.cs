/*
 * Backs one selectable row in a scrolling list of guardian monsters. One of two SetParameter
 * overloads fills the row, from a guild guardian element or from guardian data, and stores that
 * source for later reads. Both show the monster's name looked up by mob_no. ChangeSelectColor and
 * ChangeNormalColor swap the background sprite and tint to mark selection.
 */
using UnityEngine;

// <summary>
// 交配UI スクロールバー
// </summary>
public class GuildGuardianMobBar : ScrollBarBase {
	//Set from inspecter
	[SerializeField]
	protected UISprite m_BackSprite;

	//交配するモンスター
	private GuildGuardianElement m_GuardianElem;
	/// <summary>
	/// Nullable, and set only by the GuardianData overload; each overload writes only its own
	/// field, so the other keeps its earlier value.
	/// </summary>
	private GuardianData? m_GuardianData;

	static public string ResPath{get{return "Prefab/UI/Window/GuildCamp/GuildGuardianMobItem";}}

	public GuildGuardianElement GuardianElem { get => this.m_GuardianElem; }
	public GuardianData? GuardianData { get => this.m_GuardianData; }

	/// <summary>
	/// Awake
	/// </summary>
	protected virtual void Awake() {
	}
	/// <summary>
	/// 開始
	/// </summary>
	protected virtual void Start() {
		//親クラスOverride
		GetPanelRange();
	}

	// <summary>
	// 選択時の表示変更
	// </summary>
	public void ChangeSelectColor(){
		this.m_BackSprite.spriteName = SELECT_SPRITE;
		this.m_BackSprite.color      = SELECT_COLOR;
	}
	// <summary>
	// 非選択時の表示変更
	// </summary>
	public void ChangeNormalColor(){
		this.m_BackSprite.spriteName = NON_SELECT_SPRITE;
		this.m_BackSprite.color      = NON_SELECT_COLOR;
	}

	// <summary>
	//パラメータセット	交配可能モンスターからセットする場合
	// </summary>
	public void SetParameter(GuildGuardianElement elem) {
		this.m_GuardianElem = elem;

		// A null element is stored but leaves the name label unchanged.
		if (this.m_GuardianElem != null) {
			//MobNameセット
			this.m_NameLabel.text = this.m_GuardianElem.name;

			// When the lookup finds a monster, its name replaces the element's name set just
			// above; otherwise the element's name stays.
			Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(this.m_GuardianElem.mob_no);

			if (monster != null) {
				this.m_NameLabel.text = monster.monster_jname;
			}
		}
	}

	// <summary>
	// パラメータセット　保護中のモンスターからセットする場合
	// </summary>
	public void SetParameter(GuardianData? data) {
		this.m_GuardianData = data;
		// .Value throws InvalidOperationException when data is null, so callers must pass a value.
		Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(this.m_GuardianData.Value.mob_no);

		if (monster != null) {
			this.m_NameLabel.text = monster.monster_jname;
		}
	}
}
