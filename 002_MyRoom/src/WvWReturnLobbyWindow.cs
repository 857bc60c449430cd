/*
 * Shows a yes/no confirmation, priced in crystals, for returning to the WvW lobby. Awake hides the
 * main UI, fills the fixed texts, registers both buttons for focus and stretches a collider over
 * the screen. The Start coroutine then finds the cost to the team's lobby field, fetches the
 * player's crystals from the server and disables YES when they cannot pay. On YES, OnClickTask may
 * show a cancellable countdown before calling the lobby-return API, and every closing path ends in
 * Delete, which restores the main UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// WvWロビー戻るウインドウ
/// </summary>
public class WvWReturnLobbyWindow : UiPanelControl {

  // タイトルラベル.
  [SerializeField]
  private UILabel m_TitleLabel;
  // メッセージ1ラベル.
  [SerializeField]
  private UILabel m_Msg1Label;
  // メッセージ2ラベル.
  [SerializeField]
  private UILabel m_Msg2Label;
  // フレームラベル.
  [SerializeField]
  private UILabel m_FrameLabel;
  // YESボタンラベル.
  [SerializeField]
  private UILabel m_YesButtonLabel;
  // NOボタンラベル.
  [SerializeField]
  private UILabel m_NoButtonLabel;
  // 全面のCol.
  [SerializeField]
  private BoxCollider m_Col;
  // YESボタンスプライト.
  [SerializeField]
  private UISprite m_YesButtonSprite;
  // YESボタンCol.
  [SerializeField]
  private BoxCollider m_YesButtonCol;

  // 自クリスタル.
  private int m_MyCristal;
  // クリック無効.
  private bool m_IsClickDisable;
  // 消費クリスタル.
  private int m_Cost;
  // Back有効.
  private bool m_BackKeyEnable;


  /// <summary>
  /// コンストラクタ.
  /// </summary>
  public WvWReturnLobbyWindow() {
  }


  /// <summary>
  /// 作成
  /// </summary>
  public static WvWReturnLobbyWindow Create() {
    WvWReturnLobbyWindow ins = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, Constant.WVW_RETURN_LOBBY_WINDOW_PREFAB ).GetComponent<WvWReturnLobbyWindow>();
    return ins;
  }


  /// <summary>
  /// 初期化.
  /// </summary>
  protected override void Awake() {
    base.Awake();

    // 戻るボタン無効.
    UIManager.MainUIVisible = false;
    // スティック有効.
    UIManager.stickActive = true;

    // タイトルラベル.
    this.m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.WvWReturnLobbyTitle );
    // メッセージ1ラベル.
    this.m_Msg1Label.text = StringTable.GetStringTable( StringTable.TableData.WvWReturnLobbyMessage1 );
    // メッセージ2ラベル.
    this.m_Msg2Label.text = StringTable.GetStringTable( StringTable.TableData.WvWReturnLobbyMessage2 );
    // フレームラベル.
    this.m_FrameLabel.text = string.Empty;
    // YESラベル.
    this.m_YesButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.Yes );
    // NOラベル.
    this.m_NoButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.No );

    // YES、NO.
    List<GameObject> focusObjList = new List<GameObject>();
    focusObjList.Add( this.m_YesButtonLabel.transform.parent.gameObject );
    focusObjList.Add( this.m_NoButtonLabel.transform.parent.gameObject );
    // Focus order follows the list, YES first and then NO, and each entry is the button object
    // that owns the label.
    UIFocusableComponent.CreateAndSetFocus( focusObjList.ToArray(), UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );

    // 全面Col.
    this.m_Col.size = new Vector3( GameSystemBase.UIRootWidth * 2.0f, GameSystemBase.UIRootHeight * 2.0f, 1.0f );

    // World z becomes -600 times the object's world z scale, for example -1.5 when lossyScale.z is
    // 0.0025, while x and y are kept.
    Vector3 pos = this.gameObject.transform.position;
    pos.z = -600.0f * this.gameObject.transform.lossyScale.z;
    this.gameObject.transform.position = pos;
  }


  /// <summary>
  /// 削除.
  /// </summary>
  private void Delete() {
    // 戻るボタン有効.
    UIManager.MainUIVisible = true;
    // Also clears SceneManager.invalidGamePlay, which this class never sets itself.
    SceneManager.invalidGamePlay = false;
    Destroy( this.gameObject );
  }


  /// <summary>
  /// Start.
  /// </summary>
  IEnumerator Start() {
    // 消費クリスタルを決定.
    int cost = 0;
    // Cost stays 0 when no transport entry from the current channel field leads to the lobby field
    // of the player's team, and the first matching entry wins.
    WvWTransportElement[] wvwTransportElementArray = GlobalResources.GLOBAL_RESOURCES.wvwTransportData.find_list( NetManager.inst.channelFieldNo );
    int lobbyField = GlobalResources.GLOBAL_RESOURCES.wvwFieldData.GetLobbyRoomFieldNo( (int)NetManager.inst.mainPlayer.teamType );
    foreach ( var e in wvwTransportElementArray ) {
      if ( e.trans_field == lobbyField ) {
        cost = e.cost;
        break;
      }
    }
    this.m_Cost = cost;

    // クリスタル表示を最新にする.
    CommonUtilBase.CreateConnectDialog();
    ChrStatResponsePacket chrResPacket = null;
    // The coroutine waits for the exchange, and the callback stores the response for the lines
    // below.
    yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>( ( _chrResPacket ) => {
      chrResPacket = _chrResPacket;
    }, new ChrStatRequestPacket() );
    this.m_MyCristal = chrResPacket.inHaveMoney;
    CommonUtilBase.DeleteConnectDialog();

    // 残表示.
    this.m_Msg1Label.text = string.Format( StringTable.GetStringTable( StringTable.TableData.WvWReturnLobbyMessage1 ), this.m_Cost );
    // YES is greyed and its collider disabled only when the cost exceeds the crystals held, so
    // cost 50 with 50 held still allows it; both branches show the same held-crystal text.
    if ( this.m_Cost > this.m_MyCristal ) {
      this.m_YesButtonSprite.color = new Color32( 121, 121, 121, byte.MaxValue );
      this.m_YesButtonLabel.color = new Color32( 121, 121, 121, byte.MaxValue );
      this.m_YesButtonCol.enabled = false;
      this.m_FrameLabel.text = StringTable.GetStringTable( StringTable.TableData.HaveCristal ) + Constant.GOLD_COLOR + this.m_MyCristal + Constant.COLOR_END;
    } else {
      this.m_YesButtonSprite.color = Color.white;
      this.m_YesButtonLabel.color = Color.white;
      this.m_YesButtonCol.enabled = true;
      this.m_FrameLabel.text = StringTable.GetStringTable( StringTable.TableData.HaveCristal ) + Constant.GOLD_COLOR + this.m_MyCristal + Constant.COLOR_END;
    }

    this.m_BackKeyEnable = true;
  }


  /// <summary>
  /// 選択時の処理.
  /// YES,NO共通.
  /// </summary>
  /// <param name="component">gameObject</param>
  public override void OnChildClick( GameObject component ) {
    if ( this.m_IsClickDisable ) {
      return;
    }

    this.StartCoroutine( this.OnClickTask( component ) );
  }


  /// <summary>
  /// 選択時の処理.
  /// </summary>
  /// <param name="component">gameObject</param>
  IEnumerator OnClickTask( GameObject component ) {
    this.m_IsClickDisable = true;
    string componentName = component.name;

    const string yesName = "Button_YES";
    const string noName = "Button_NO";
    // Buttons are told apart by GameObject name, and any other name leaves the window open and
    // only toggles the click flag.
    if ( componentName == yesName ) {
      this.m_BackKeyEnable = false;
      Vector3 back = this.gameObject.transform.localPosition;
      Vector3 next = back;
      // Moves the window 5000 units to the right while the countdown and API call run, with the
      // back key off meanwhile; the saved position is restored before Delete.
      next.x += 5000;
      this.gameObject.transform.localPosition = next;
      bool isOk = true;

      // 制限時間確認.
      var constData = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.WVW_RETURN_LOBBY_TIME_COUNT );
      // Without the constant, count is 0 and the countdown is skipped; only the first value string
      // is parsed, and int.Parse throws on non-numeric text.
      int count = 0;
      if ( constData != null ) {
        count = int.Parse( constData.value[ 0 ] );
      }
      if ( count > 0 ) {
        CountDownUI countDownUI = CountDownUI.Create( count,
                                                      StringTable.GetStringTable( StringTable.TableData.WvWReturnLobbyTitle ),
                                                      string.Format( StringTable.GetStringTable( StringTable.TableData.WvWReturnLobbyCountDown ), count ),
                                                      StringTable.GetStringTable( StringTable.TableData.Cancel ),
                                                      ( _ok ) => {
                                                        isOk = _ok;
                                                      } );

        // Polls each frame until the countdown object is destroyed, by which time its callback may
        // have set isOk to false; isOk stays true if it never reports.
        while ( countDownUI ) {
          yield return null;
        }
      }

      if ( isOk ) {
        // ToLobby.
        ServerApiResult result = ServerApiResult.None;
        yield return CommonApi.WvWReturnLobbyStart( ( _res ) => {
          result = _res;
        } );
        // Any result other than GAMEAPIRESULT_OK shows a system message before the window closes.
        if ( result != ServerApiResult.GAMEAPIRESULT_OK ) {
          yield return CommonApiBase.MessageBoxStart( StringTable.SystemUI1, true );
        }
      }

      this.m_BackKeyEnable = true;
      this.gameObject.transform.localPosition = back;
      this.Delete();
    } else if ( componentName == noName ) {
      this.Delete();
    }

    this.m_IsClickDisable = false;
  }


  /// <summary>
  /// バックキー処理.
  /// </summary>
  public override void OnBackKey() {
    // The flag is false until Start has shown the cost and crystals, and during a YES task, so the
    // back key cannot close the window then.
    if ( this.m_BackKeyEnable ) {
      this.Delete();
    }
  }
}

