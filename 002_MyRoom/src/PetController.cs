/*
 * Spawns a pet model that follows a field player, keeps it beside the owner every frame and
 * removes it when the session or display settings no longer allow it. Create clones a hidden
 * template, registers the controller on the owner and calls Init, whose coroutine picks a low-poly
 * or normal model path, loads it through AssetBundleManager, parents the instance and applies the
 * owner's visibility. Update waits while m_IsIniting is set, deletes the pet or reloads it when
 * the LOD choice changes, and otherwise runs MoveTask. MoveTask steps the pet toward an
 * owner-relative target, updates m_Action and cross-fades the standby or move clip.
 */
using UnityEngine;
using System.Collections;
using System.Linq;


/// =========================================================================
/// <summary>
/// ペットコントローラ
/// </summary>
public class PetController : MonoBehaviour
{
	// モデルのパス
	private static readonly string LOD_MODEL_PATH = Module.gxl<string>(601283045u) + GameConstants.RESOURCE_PATH_SLASH + Module.gxp<string>(4165633443u);
	/// <summary>
	/// Clip names that MoveTask looks up with GetClip before cross-fading, so a model lacking
	/// either clip is simply not animated for that state.
	/// </summary>
	private static readonly string ANIM_STANDBY = Module.gxo<string>(3267300363u);
	private static readonly string ANIM_MOVE = Module.gxp<string>(1416766724u);

	// ペットのオフセット
	private readonly Vector3 m_PosOffset = new Vector3(-0.4f, 1.4f, -0.3f);

	/// <summary>
	/// Assigned in InitTask; Update deletes the pet as soon as this is null.
	/// </summary>
	private FieldPlayerController m_OwnerPlayer	= null;	// オーナー
	private Animation m_CharAnim = null;							// アニメーション

	private GameObject m_Model = null;								// モデル
	/// <summary>
	/// Set before the asset load and cleared after it; while it is set, Update does nothing and a
	/// second InitTask exits at once.
	/// </summary>
	private bool m_IsIniting = false;								// 初期化中
	/// <summary>
	/// Records which model variant is loaded: Update compares it with GetIsLOD to decide on a
	/// reload, and ReleasePetResources uses it to skip detaching skinned meshes.
	/// </summary>
	private bool m_isLOD = false; 									// ローポリかどうか
	private PetsElement m_Element = null;                           // キャラクター構造体

	private bool m_IsVisible = false;
	public bool IsVisible
	{
		get { return m_IsVisible; }
		set
		{
			// The flag is kept even before a model exists; InitTask reassigns IsVisible after
			// loading so the stored state is applied then.
			m_IsVisible = value;
			if (null != m_Model)
			{
				if (m_IsVisible)
				{
					// Snapping to the target before activation keeps a newly shown pet from
					// appearing at a stale position and sliding over.
					PosInit();
				}
				m_Model.SetActive(m_IsVisible);
			}
		}
	}

	// キャラクター構造体
	public PetsElement Element { get { return m_Element; } }

	// =======================================================================
	/// <summary>
	/// 行動状態
	/// </summary>
	private enum Action
	{
		Idle,			// アイドル
		MoveWait,		// 移動待ち
		Move,			// 移動
		AdjustMove,		// 移動位置補正中
	}
	private Action m_Action = Action.Idle;

	// =======================================================================
	/// <summary>
	/// 消えないようにする
	/// </summary>
	public void DontDestroyOnLoad()
	{
		GameObject obj = gameObject;
		DontDestroyOnLoad(obj);
	}

	// =======================================================================
	static GameObject originPetObj;

	// =======================================================================
	/// <summary>
	/// 生成
	/// </summary>
	/// <param name="ele"></param>
	/// <returns></returns>
	public static PetController Create(FieldPlayerController owner, PetsElement ele)
	{
		PetController ctrl = null;
		if (owner == null)
		{
			return null;
		}
		// The template is made once, inactive and with the component disabled so it never updates;
		// clones inherit that state, which is why the clone is activated and enabled below. If ele
		// is null, only the template is made and null is returned.
		if(originPetObj == null) {
			// オブジェクト(雛形を生成するためオリジナルだけ別扱い)
			originPetObj = new GameObject(Module.gxp<string>(3911955845u));
			// 先にゲームオブジェクトを生成し、その後PetControllerを設定して処理を行わせます。
			originPetObj.SetActive(false);
			ctrl = originPetObj.AddComponent<PetController>();
			ctrl.enabled = false;
		}
		if( ele != null )
		{
			// 複製
			GameObject obj = UnityEngine.Object.Instantiate(originPetObj);
			// 名前を設定
			obj.name = Module.gxp<string>(2143734889u) + owner.seatId;
			ctrl = obj.GetComponent<PetController>();
			
			// オブジェクトの表示を有効に
			obj.SetActive(true);
			ctrl.enabled = true;
			
			// 持ち主にコントローラを登録
			owner.PetCtrl = ctrl;

			// 初期化
			ctrl.Init(owner, ele);
			// Init only starts the loading coroutine, so the returned controller has no model
			// until the load finishes.
			return ctrl;
		}
		return null;
	}

	// =======================================================================
	/// <summary>
	/// 削除
	/// </summary>
	public void Delete()
	{
		ReleasePetResources();

		// Clears the owner's reference so it does not keep pointing at a destroyed controller.
		if(m_OwnerPlayer != null) {
			m_OwnerPlayer.PetCtrl = null;
		}
		GameObject obj = gameObject;
		DestroyImmediate(obj);
	}

	// =======================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="owner"></param>
	/// <param name="ele"></param>
	/// <returns></returns>
	public Coroutine Init(FieldPlayerController owner, PetsElement ele)
	{
		// Because the coroutine runs up to its first yield right away, m_IsIniting is already true
		// when this returns.
		return StartCoroutine(InitTask(owner, ele));
	}

	// =======================================================================
	/// <summary>
	/// 初期化タスク
	/// </summary>
	/// <returns>コルーチン</returns>
	IEnumerator InitTask(FieldPlayerController owner, PetsElement ele)
	{
		// 初期化中なら何もしない
		if (m_IsIniting)
		{
			yield break;
		}
		if (owner == null)
		{
			yield break;
		}

		// モデルの読み込み
		m_IsIniting = true;

		// オーナーをコンテナに格納
		m_OwnerPlayer = owner;
		m_Element = ele;

		// On reload, the old model's materials are released and the model destroyed before the new
		// one is loaded.
		if( null != m_Model )
		{
			ReleasePetResources();

			DestroyImmediate(m_Model);
		}

		GameConstants.PlayerType type = m_OwnerPlayer.fieldPlayer.playerType;
		m_isLOD = GetIsLOD();
		string path = string.Empty;
		// LODならローポリモデルのロード
		if (m_isLOD)
		{
			path = LOD_MODEL_PATH;
		}
		else
		{
			string suffix = string.Empty;
			if( type == GameConstants.PlayerType.PLAYER )
			{
				suffix = SceneManager.inst.LowSuffix_Player;
			}
			else
			{
				suffix = SceneManager.inst.LowSuffix_OPC;
			}

			// For example, with model_path "cat" the path is the pet root, "cat", the slash,
			// "cat", then the player or OPC suffix.
			path = string.Concat(GameConstants.RESOURCE_PATH_PET, ele.model_path,
								 GameConstants.RESOURCE_PATH_SLASH, ele.model_path, suffix);
		}
		string err_text = string.Empty;
		// The callback receives error text and the loaded asset; it instantiates only if the owner
		// is still set, leaving m_Model null otherwise.
		yield return AssetBundleManager.LoadResourceStart((arg1, arg2) => {
			err_text = arg1;
			if(arg2 != null && m_OwnerPlayer != null) {
				m_Model = Instantiate(arg2) as GameObject;
			}
		}, path, AssetBundleManager.UnloadTiming.SceneLoad, AssetBundleManager.LOAD_PRIORITY.LOW);

		// Cleared whether or not the load succeeded; after a failure m_Model stays null and Update
		// returns before MoveTask on every frame.
		m_IsIniting = false;	// ロード終わっているので必ずfalseに
		if (null == m_Model)
		{
			// モデルが読み込めなかったら終了する
			yield break;
		}

		// 親設定
		Transform modelTransform = m_Model.transform;
		// The model sits at the controller's origin with identity transform, so moving this object
		// in MoveTask moves the pet.
		modelTransform.parent = transform;
		modelTransform.localPosition = Vector3.zero;
		modelTransform.localRotation = Quaternion.identity;
		modelTransform.localScale = Vector3.one;

		// アニメーションのコンポーネントを取得する
		m_CharAnim = m_Model.GetComponent<Animation>();

		ShaderChange();

        IsVisible = m_OwnerPlayer.IsModelRender;
	}

	// =======================================================================
	/// <summary>
	/// ペットのリソース開放
	/// </summary>
	void ReleasePetResources()
	{
		// インスタンス化したマテリアル開放
		if (m_Model)
		{
			// Each renderer's instanced materials are freed; for the normal model, skinned
			// renderers also have sharedMesh cleared.
			Renderer[] renderers = m_Model.GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer r = renderers[i];
				AvatarUtil.DestroyInstancedMaterials(r);

				// LODの時は１メッシュのモデルなので、下のコードは不要
				if (!m_isLOD)
				{
					// SkinnedMeshRendererのメッシュを外す
					SkinnedMeshRenderer skinnedMeshRenderer = r as SkinnedMeshRenderer;
					if (skinnedMeshRenderer)
					{
						skinnedMeshRenderer.sharedMesh = null;
					}
				}
			}
		}
	}

	// =======================================================================
	/// <summary>
	/// アップデート
	/// </summary>
	void Update()
	{
		// モデル初期化中
		if (m_IsIniting)
		{
			return;
		}

		// ネットに接続していない、またはオーナーがいなければペットを削除
		if ((!NetManager.inst.isLogin && !NetManager.inst.isLoginWorking) || m_OwnerPlayer == null)
		{
			// Delete destroys this object immediately, so nothing else may run this frame.
			Delete();
			return;
		}

		// OPCのペットは描画設定に従う
		if (SceneManager.inst != null && m_OwnerPlayer.IsOPC)
		{
			// 全員表示でなければパーティメンバー以外のペットを削除
			OptionGraphicSettingWindow.PetDisp set = SceneManager.inst.PetDispSetting;
			// An OPC's pet survives only when the setting is ALL or the owner is a party member;
			// with no PartyManager instance it is kept.
			if (set != OptionGraphicSettingWindow.PetDisp.ALL && PartyManager.inst != null && !m_OwnerPlayer.IsPartyMember)
			{
				Delete();
				return;
			}

			// 再度LOD使うかチェック
			bool is_lod = GetIsLOD();
			if (m_isLOD != is_lod)
			{
				// Reloads the model when quality or party membership flips the LOD choice;
				// m_IsIniting then pauses Update until the load ends.
				Init(m_OwnerPlayer, m_Element);
				return;
			}
		}

		if (!m_IsVisible || m_Model == null)
		{
			return;
		}
		MoveTask();
	}

	// =======================================================================
	/// <summary>
	/// 位置初期化
	/// </summary>
	public void PosInit()
	{
		// オーナーがいないなら位置も変える必要なし
		if (m_OwnerPlayer != null)
		{
			// 前更新位置
			transform.position = m_OwnerPlayer.transform.position + (m_OwnerPlayer.transform.rotation * (m_PosOffset * (1.0f + m_OwnerPlayer.ScaleAdd)));
			// 向きを合わせる
			transform.forward = m_OwnerPlayer.transform.forward;
		}
	}
	
	// =======================================================================
	/// <summary>
	/// 移動中のペットのアレコレ
	/// </summary>
	void MoveTask()
	{
		// 自分のトランスフォーム
		Transform myTransform = transform;

		// オーナーのトランスフォーム
		Transform ownerTransform = m_OwnerPlayer.transform;

		// オーナーの次位置(プレイヤーの足元から少し上方位置)
		Vector3 ownerNextPos = ownerTransform.position + (ownerTransform.rotation * (m_PosOffset * (1.0f + m_OwnerPlayer.ScaleAdd)));

		// 次位置へのベクトル
		Vector3 nextVec = ownerNextPos - myTransform.position;

		// 移動距離
		float sqr_move_dist = nextVec.sqrMagnitude;

		// 待機中で移動の必要がなければ何もしない
		if (!(sqr_move_dist > 0.001f) && m_Action == Action.Idle)
		{
			// The target is m_PosOffset scaled by 1 + ScaleAdd and rotated into the owner's frame;
			// with ScaleAdd 0.5 it is (-0.6, 2.1, -0.45) locally. An idle pet within about 0.032
			// units (squared 0.001) stays put.
			return;
		}

		// 不正な距離は補正する
		if (float.IsNaN(sqr_move_dist) || Mathf.Abs(sqr_move_dist) < 0.0001f)
		{
			// NaN or near-zero distances become 0.001 so the stop check below resolves to Idle.
			sqr_move_dist = 0.001f;
		}

		// オーナーが止まっていて近くにいるなら停止扱い
		bool is_stop = false;
		// 0.0625 is 0.25 squared: the owner is doing no action other than an emotion and the pet
		// is within 0.25 units.
		if (!m_OwnerPlayer.isAnyActionNotEmotion() && sqr_move_dist < 0.0625f)
		{
			Vector2 ownerMoveDir = new Vector2(m_OwnerPlayer.moveDirection.x, m_OwnerPlayer.moveDirection.z);
			// The owner's horizontal move direction must be under 0.1 in length (0.01 squared).
			if (ownerMoveDir.sqrMagnitude < Mathf.Pow(0.1f, 2.0f))
			{
				is_stop = true;
			}
		}

		if (is_stop)
		{
			// A stopped owner leaves the pet Idle once within about 0.032 units, otherwise
			// AdjustMove closes the remaining gap.
			if (sqr_move_dist <= 0.001f)
			{
				m_Action = Action.Idle;
			}
			else
			{
				m_Action = Action.AdjustMove;
			}
		}
		else if (m_Action == Action.Idle)
		{
			m_Action = Action.Move;
		}

		if (m_CharAnim != null)
		{
			// アニメーションクリップが入ってなかった時の為
			if (m_CharAnim.GetClipCount() != 0)
			{
				if (is_stop)
				{
					// IsPlaying prevents restarting the cross-fade every frame.
					if (m_CharAnim.GetClip(ANIM_STANDBY))
					{
						if (!m_CharAnim.IsPlaying(ANIM_STANDBY))
						{
							m_CharAnim.CrossFade(ANIM_STANDBY);
						}
					}
				}
				else
				{
					if (m_CharAnim.GetClip(ANIM_MOVE))
					{
						if (!m_CharAnim.IsPlaying(ANIM_MOVE))
						{
							m_CharAnim.CrossFade(ANIM_MOVE);
						}
					}
				}
			}
		}

		// Transformの向きもそろえる
		myTransform.forward = ownerTransform.forward;

		if (m_Action == Action.Move || m_Action == Action.AdjustMove)
		{
			// 現在位置から次位置へのベクトルを算出
			nextVec *= Time.deltaTime;
			// The step is the remaining gap times deltaTime times runSpeed, so the pet eases in: a
			// 1.0 gap with deltaTime 0.02 and runSpeed 5 moves 0.1. When the step is longer than
			// the gap, the pet snaps to the target instead of overshooting.
			nextVec *= m_OwnerPlayer.runSpeed;

			// 一定の距離まで移動してたら止まるように
			if (nextVec.sqrMagnitude <= (ownerNextPos - myTransform.position).sqrMagnitude)
			{
				// 移動
				myTransform.position += nextVec;
			}
			else
			{
				// ぴったりの位置に変更
				myTransform.position = ownerNextPos;
			}
		}
	}

	// =======================================================================
	/// <summary>
	/// シェーダーを変更する
	/// </summary>
	void ShaderChange()
	{
		// MeshRenderer
		Renderer renderer = m_Model.GetComponentInChildren<SkinnedMeshRenderer>();
		// Only the first skinned renderer, or failing that the first mesh renderer, has its shader
		// swapped.
		if (!renderer)
		{
			renderer = m_Model.GetComponentInChildren<MeshRenderer>();
		}
		if (renderer)
		{
			// 変えるシェーダを用意
			Material mat = renderer.material;
			// Reading renderer.material makes a per-renderer material copy in Unity; its shader is
			// replaced by the one registered under the same name.
			mat.shader = avatargen.shaders.GetShaderFromDic(mat.shader.name);
		}
	}

	// =======================================================================
	/// <summary>
	/// LODモデルを登場させるか判定
	/// </summary>
	bool GetIsLOD()
	{
		AvatarUtilBase.GraphicsQualityType  quality = m_OwnerPlayer.GetGraphicsQualityByOptionSetting(SceneManager.inst.GQAccess_Current);

		// 低画質以外の場合はLODを使わない
		if (quality != AvatarUtilBase.GraphicsQualityType.low)
		{
			return false;
		}

		// パーティメンバーはLODを使わない
		if (m_OwnerPlayer.IsPartyMember)
		{
			return false;
		}

		// The low-poly model is used only at low graphics quality for owners outside the party.
		return true;
	}
}
