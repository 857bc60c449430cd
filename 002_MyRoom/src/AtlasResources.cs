/*
 * Keeps a shared registry of UI atlases, filled through Initialize from an AtlasResourcesDesc.
 * Callers then use it to fetch atlases by sprite name, assign them to UISprite or UGUI.AtlasImage
 * components with a fallback for each category, and flip sprites between colour and monotone
 * versions. AtlasResourcesDesc only carries the values. Initialize copies them into the singleton
 * and gathers the five pair arrays into one list for the colour/monotone swaps. The getters and
 * setters dereference the stored arrays, so Initialize must run first, and the renewal atlas is
 * supplied later through SetRenewalButtonAtlas.
 */
using UnityEngine;

/// <summary>
/// アトラス情報を保持するクラス
/// </summary>
public class AtlasResourcesDesc
{
    /// <summary>
    /// メイン画像が含まれるアトラスの配列
    /// </summary>
    public AtlasPearArray main_atlases;
    /// <summary>
    /// アイテム画像が含まれるアトラスの配列
    /// </summary>
    public AtlasPearArray item_atlases;
    /// <summary>
    /// 感情表現アイコン画像が含まれるアトラスの配列
    /// </summary>
    public AtlasPearArray eotion_atlases;
    /// <summary>
    /// スキル画像が含まれるアトラスの配列
    /// </summary>
    public AtlasPearArray skill_atlases;
    /// <summary>
    /// リニューアルUIが含まれるアトラスの配列
    /// </summary>
    public AtlasPearArray renewal_ui_atlases;
    /// <summary>
    /// 魔力決定顔・泉にあるアイコン画像が含まれているアトラス
    /// </summary>
    public AtlasPear novice_atlas1;
    /// <summary>
    /// キャラ作成のタイトル背景のアトラス
    /// </summary>
    public UIAtlas creater_atlas1;
    /// <summary>
    /// テクスチャをグレースケースにするシェーダー
    /// </summary>
    public Shader grayscaleShader;
    /// <summary>
    /// アトラスの親オブジェクト
    /// </summary>
    public GameObject atlasParent;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public AtlasResourcesDesc()
    {
        //公開用
    }
}

/// <summary>
/// 各画面でしようするアトラスを保持するクラス
/// </summary>
public class AtlasResources
{
    /// <summary>
    /// The single shared instance; the private constructor stops other classes from creating their
    /// own. It holds no atlases until Initialize is called.
    /// </summary>
    public static readonly AtlasResources inst = new AtlasResources();

    /// <summary>
    /// Names of the main-atlas sprites that the overhead icons show.
    /// </summary>
    public static class Name
    {
        public const string UI_OVERHEADDISPLAY_ICON_TEAM_BLUE = "ui_overheaddisplay_icon_team_blue";
        public const string UI_OVERHEADDISPLAY_ICON_TEAM_RED = "ui_overheaddisplay_icon_team_red";
        public const string UI_OVERHEADDISPLAY_ICON_TEAMLEADER = "ui_overheaddisplay_icon_teamleader";
        public const string UI_EVENT_ICON_201509_GOLD = "ui_event_icon_201509_gold";
        public const string UI_EVENT_ICON_201509_SILVER = "ui_event_icon_201509_silver";
        public const string UI_EVENT_ICON_201509_BRONZE = "ui_event_icon_201509_bronze";
    }

    private AtlasPearArray m_main_atlases;          // main_i、main_jなどのメイン画像が含まれるアトラスの配列
    private AtlasPearArray m_item_atlases;          // パーツ、食材などのアイテム画像が含まれるアトラスの配列
    private AtlasPearArray m_emotion_atlases;       // ヴォイス、感情アイコンなどが含まれているアトラスの配列
    private AtlasPearArray m_skill_atlases;         // スキル関連のアイコン画像が含まれるアトラスの配列
    private AtlasPearArray m_renewal_ui_atlases;    // リニューアルUIが含まれているアトラスの配列

    private AtlasPear m_novice_atlas1;      // 魔力決定顔・泉にあるアイコン画像が含まれているアトラス
    private UIAtlas m_creater_atlas1;       // キャラ作成のタイトル背景のアトラス

    /// <summary>
    /// Starts empty rather than null, so the ChangeAtlas methods return false instead of throwing
    /// if they run before Initialize.
    /// </summary>
    AtlasPearArray[] m_all_pear = new AtlasPearArray[0];

    private AtlasResources()
	{
        //公開用
	}

    /// <summary>
    /// グレースケールシェーダープロパティ
    /// </summary>
    public Shader grayscaleShader { get; private set; }
    /// <summary>
    /// アトラスの親オブジェクトプロパティ
    /// </summary>
    public GameObject atlasParent { get; private set; }

    /// <summary>
    /// メインアトラス1
    /// </summary>
    public UIAtlas main_atlas1
    {
        get
        {
            // Uses index 0 of the main array. GetPear returns null for an index past the end, so
            // with only one main pair main_atlas2 is null.
            return m_main_atlases.GetColorAtlas(0);
        }
    }
    /// <summary>
    /// メインアトラス2
    /// </summary>
    public UIAtlas main_atlas2
    {
        get
        {
            return m_main_atlases.GetColorAtlas(1);
        }
    }
    /// <summary>
    /// アイテムアトラス1
    /// </summary>
    public UIAtlas item_atlas1
    {
        get
        {
            return m_item_atlases.GetColorAtlas(0);
        }
    }
    /// <summary>
    /// アイテムアトラス2
    /// </summary>
    public UIAtlas item_atlas2
    {
        get
        {
            return m_item_atlases.GetColorAtlas(1);
        }
    }
    /// <summary>
    /// 感情アトラス
    /// </summary>
    public UIAtlas emotion_atlas1
    {
        get
        {
            return m_emotion_atlases.GetColorAtlas(0);
        }
    }
    /// <summary>
    /// 魔力決定顔・泉にあるアイコン
    /// </summary>
    public UIAtlas novice_atlas1
    {
        get
        {
            // Reads the pair directly without the GetPear null handling, so the desc passed to
            // Initialize must carry a novice pair.
            return m_novice_atlas1.color_atlas;
        }
    }
    /// <summary>
    /// 魔力決定顔・泉にあるアイコンのモノトーン
    /// </summary>
    public UIAtlas novice_atlas1_mono
    {
        get
        {
            return m_novice_atlas1.monotone_atlas;
        }
    }
    /// <summary>
    /// キャラ作成のタイトル背景のアトラス
    /// </summary>
    public UIAtlas creater_atlas1
    {
        get
        {
            return m_creater_atlas1;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="desc">アトラス情報</param>
    public void Initialize(AtlasResourcesDesc desc)
    {
		m_main_atlases = desc.main_atlases;
		m_item_atlases = desc.item_atlases;
		m_emotion_atlases = desc.eotion_atlases;
		m_skill_atlases = desc.skill_atlases;

		m_renewal_ui_atlases   = desc.renewal_ui_atlases;

		m_novice_atlas1 = desc.novice_atlas1;

        // Order matters: the swap methods walk this array from the end, trying renewal first, then
        // skill, emotion, item and main. Every entry must be non-null because the loops call into
        // each one.
        m_all_pear = new AtlasPearArray[]
        {
            m_main_atlases,
            m_item_atlases,
            m_emotion_atlases,
            m_skill_atlases,
			m_renewal_ui_atlases
		};

        // The creater atlas and the novice pair are not in m_all_pear, so the swap methods return
        // false for sprites on them unless the same atlas also appears in one of the five arrays.
        m_creater_atlas1 = desc.creater_atlas1;

		// SetRenewalButtonAtlas reads both of these values, so it has to run after Initialize.
		grayscaleShader = desc.grayscaleShader;
		atlasParent = desc.atlasParent;
    }

	/// <summary>
	/// リニューアルUIのアトラスが読み込まれているか
	/// </summary>
	public bool isReadyRenewalAtlas
	{
		// Unity's implicit bool conversion on the UIAtlas gives false while pair 0 has no colour
		// atlas or that atlas has been destroyed. The renewal array needs at least one pair, or
		// the index throws.
		get { return m_renewal_ui_atlases.pears[0].color_atlas; }
	}

	public void SetRenewalButtonAtlas(UIAtlas buttonAtlas)
	{
		// Pair 0 is the only renewal slot this method, the renewal sprite setters and
		// isReadyRenewalAtlas use.
		var pears = m_renewal_ui_atlases.pears;



		pears[0].SetAtlas(buttonAtlas, grayscaleShader);



		// When pair 0 has a monotone atlas, it is moved under atlasParent. Passing false keeps its
		// local position, rotation and scale rather than its world placement.
		if (pears[0].monotone_atlas)
		{
			pears[0].monotone_atlas.transform.SetParent(atlasParent.transform, false);
		}
	}

    #region ピクセルシェーダー

	#region 通常スプライト/UISprite

    /// <summary>
    /// メイン画像のAtlasに変更する
    /// </summary>
    public bool SetMainSpriteAtlas(UISprite sprite, string sprite_name)
    {
        // For a name that no main pair holds, the fallback is main_atlas1 with sprite "main_a1".
        return m_main_atlases.SetColorSpriteAtlas(sprite, sprite_name, main_atlas1, "main_a1");
    }

    /// <summary>
    /// アイテム画像のAtlasに変更する
    /// </summary>
    public bool SetItemSpriteAtlas(UISprite sprite, string sprite_name)
    {
        return m_item_atlases.SetColorSpriteAtlas(sprite, sprite_name, item_atlas1, "friend_heart");
    }

    /// <summary>
    /// スキル画像のAtlasに変更する
    /// </summary>
    public bool SetSkillSpriteAtlas(UISprite sprite, string sprite_name)
    {
        // Skill sprites fall back to the novice colour atlas, not to a skill atlas. For example, a
        // name found in no skill pair reaches SetSpriteAtlas as a null atlas together with
        // novice_atlas1 and "main_a1".
        return m_skill_atlases.SetColorSpriteAtlas(sprite, sprite_name, novice_atlas1, "main_a1");
    }


	/// <summary>
	/// リニューアルのスプライトのアトラスに設定
	/// </summary>
	public void SetRenewalTopUISpriteAtlas(UISprite sprite, string sprite_name)
	{
		// The renewal array holds one pair, the atlas that SetRenewalButtonAtlas sets; the top UI
		// and button sprites both come from it. When the atlas is missing, the sprite is left
		// unchanged.
		UIAtlas atlas = m_renewal_ui_atlases.GetColorAtlas(0);

		if (atlas)
		{
			UISpriteExtend.SetSpriteAtlas(sprite, atlas, sprite_name);
		}
	}

	/// <summary>
	/// リニューアルのボタン用スプライトのアトラスに設定
	/// </summary>
	public void SetRenewalButtonUISpriteAtlas(UISprite sprite, string sprite_name)
	{
		UIAtlas atlas = m_renewal_ui_atlases.GetColorAtlas(0);

		if (atlas)
		{
			UISpriteExtend.SetSpriteAtlas(sprite, atlas, sprite_name);
		}
	}

	/// <summary>
	/// スキル画像のモノトーン版のAtlasに変更する
	/// </summary>
	public bool SetSkillSpriteAtlasMono(UISprite sprite, string sprite_name)
    {
        // Falls back to the novice pair's monotone atlas, mirroring the colour skill setter.
        return m_skill_atlases.SetMonotoneSpriteAtlas(sprite, sprite_name, novice_atlas1_mono, "main_a1");
    }

    /// <summary>
    /// アイテム画像のAtlasを取得する
    /// </summary>
    public UIAtlas GetItemSpriteAtlas(string sprite_name)
    {
        // Returns the first item pair that holds the name, otherwise item pair 0's colour atlas;
        // the result is null only when neither exists.
        return m_item_atlases.GetColorAtlasOrDefault(sprite_name, item_atlas1);
    }

    /// <summary>
    /// アイテム画像のモノトーン版のAtlasを取得する
    /// </summary>
    public UIAtlas GetItemSpriteAtlasMono(string sprite_name)
    {
        // The default is item pair 0's monotone atlas, read through GetMonotoneAtlas(0), so a
        // missing pair gives null instead of an exception.
        return m_item_atlases.GetMonotoneAtlasOrDefault(sprite_name, m_item_atlases.GetMonotoneAtlas(0));
    }

    /// <summary>
    /// スキル画像のAtlasを取得する
    /// </summary>
    public UIAtlas GetSkillSpriteAtlas(string sprite_name)
    {
        return m_skill_atlases.GetColorAtlasOrDefault(sprite_name, novice_atlas1);
    }

    /// <summary>
    /// スキル画像のモノトーン版のAtlasを取得する
    /// </summary>
    public UIAtlas GetSkillSpriteAtlasMono(string sprite_name)
    {
        return m_skill_atlases.GetMonotoneAtlasOrDefault(sprite_name, novice_atlas1_mono);
    }

    /// <summary>
    /// カラー版のAtlasからモノトーン版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasColorToMonotone(UISprite sprite)
	{
        // Walks m_all_pear from last to first and stops at the first array that recognises the
        // sprite's atlas. With five arrays it tries index 4 (renewal) down to 0 (main). Before
        // Initialize the index starts at -1, so false is returned at once.
        int index = m_all_pear.Length - 1;

		while (0 <= index)
		{
            if (m_all_pear[index].ChangeAtlasColorToMonotone(sprite))
			{
				return true;
			}
			--index;
		}

        return false;
    }

    /// <summary>
    /// モノトーン版のAtlasからカラー版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasMonotoneToColor(UISprite sprite)
    {
        // Same reverse walk in the monotone-to-colour direction; a sprite whose atlas belongs to
        // no pair in any array gives false and is left unchanged.
        int index = m_all_pear.Length - 1;

        while (0 <= index)
        {
            if (m_all_pear[index].ChangeAtlasMonotoneToColor(sprite))
            {
                return true;
            }
            --index;
        }

        return false;
    }

	#endregion

	#region UGUI/AtlasImage

    /// <summary>
    /// メイン画像のAtlasに変更する
    /// </summary>
    public bool SetMainSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)
    {
        return m_main_atlases.SetColorSpriteAtlas(sprite, sprite_name, main_atlas1, "main_a1");
    }

    /// <summary>
    /// アイテム画像のAtlasに変更する
    /// </summary>
    public bool SetItemSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)
    {
        return m_item_atlases.SetColorSpriteAtlas(sprite, sprite_name, item_atlas1, "medetai");
    }

    /// <summary>
    /// スキル画像のAtlasに変更する
    /// </summary>
    public bool SetSkillSpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)
    {
        return m_skill_atlases.SetColorSpriteAtlas(sprite, sprite_name, novice_atlas1, "arialFont");
    }

	/// <summary>
	/// リニューアルUIのスプライトに設定
	/// </summary>
	public void SetRenewalButtonUISpriteAtlas(UGUI.AtlasImage sprite, string sprite_name)
	{
		// The UGUI button setter uses renewal pair 0, as the UISprite button setter does.
		UIAtlas atlas = m_renewal_ui_atlases.GetColorAtlas(0);

		// If renewal pair 0 has no colour atlas yet, the image keeps its atlas and sprite name,
		// and nothing tells the caller.
		if (atlas)
		{
			sprite.atlas = atlas;
			sprite.spriteName = sprite_name;
		}
	}

	/// <summary>
	/// スキル画像のモノトーン版のAtlasに変更する
	/// </summary>
	public bool SetSkillSpriteAtlasMono(UGUI.AtlasImage sprite, string sprite_name)
    {
        return m_skill_atlases.SetMonotoneSpriteAtlas(sprite, sprite_name, novice_atlas1_mono, "medetai");
    }

    /// <summary>
    /// カラー版のAtlasからモノトーン版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasColorToMonotone(UGUI.AtlasImage sprite)
	{
        // The UGUI swaps use the same reverse order over m_all_pear, and only the image's atlas
        // changes.
        int index = m_all_pear.Length - 1;

		while (0 <= index)
		{
            if (m_all_pear[index].ChangeAtlasColorToMonotone(sprite))
			{
				return true;
			}
			--index;
		}

        return false;
    }

    /// <summary>
    /// モノトーン版のAtlasからカラー版のAtlasに変更
    /// </summary>
    public bool ChangeAtlasMonotoneToColor(UGUI.AtlasImage sprite)
    {
        int index = m_all_pear.Length - 1;

        while (0 <= index)
        {
            if (m_all_pear[index].ChangeAtlasMonotoneToColor(sprite))
            {
                return true;
            }
            --index;
        }

        return false;
    }

	#endregion
	#endregion
}
