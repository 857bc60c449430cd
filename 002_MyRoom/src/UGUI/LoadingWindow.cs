/*
 * Drives the loading screen: it places and fills a main and a sub progress bar, shows tips, a
 * network-state icon and a background image. Awake zeroes the main bar and hides the tips, sub bar
 * and indicator; Start then starts the indicator and, if tips exist, moves both bars to the tips
 * layout. Update moves each bar's grade mark and refreshes the indicator every frame. Callers feed
 * progress through SetMainProgress, and any change of the main value resets the sub bar to zero.
 * The layout calls (shop mode, tips layout, logo-scene offsets, random background image) each
 * write the same bar positions, so the last call made decides where the bars sit.
 */
using UnityEngine;
using UnityEngine.UI;

/*---------------------------------------------------------------------------------------*/
namespace UGUI
{
/*---------------------------------------------------------------------------------------*/
public class LoadingWindow : UIPanel
{
  /// <summary>
  /// Resource path of the prefab that Create instantiates.
  /// </summary>
  private static readonly string UI_PATH = "UI/Prefab/000.Load";
  //プログレスバー位置定数
  private static readonly Vector3 MAIN_PROGRESS_SHOP_POS  = new Vector3( 0f, 392 );//チュートリアル終了時;ショップへ行く際に表示
  /// <summary>
  /// With tips shown, both bars move down near the bottom, and the sub bar sits 54 units below the
  /// main bar.
  /// </summary>
  private static readonly Vector3 MAIN_PROGRESS_TIPS_POS = new Vector3( 0f, 72 );//通常のバトル中
  private static readonly Vector3 SUB_PROGRESS_TIPS_POS   = new Vector3( 0f, 18 );//通常のバトル中
  /// <summary>The text the window opens with.</summary>
  public enum InitialFrameText
  {
    None,
    WorldChange,
  }

  /// <summary>Where the loading is shown from: character select, or elsewhere (the field).</summary>
  public enum LoadingState
  {
    CharacterSelect,
    NotCharacterSelect,
  }

  #region = Field ==========================================================================

  [SerializeField] private Image backGroundImage;
  [SerializeField] private RawImage fullscreenImage;
  [SerializeField] private TipsViewer tipsViewer;
  [SerializeField] private MainProgressBar mainProgress;
  [SerializeField] private SubProgressBar subProgress;
  [SerializeField] private NetIndicator netIndicator;
  private bool isACShop = false;
  private float mainBarLastProgress;

  #endregion

  #region = Method =========================================================================

  /*-------------------------------------------------------------------------------------*/
  public static LoadingWindow Create()
  {
    // When a fade is out or waiting, the window goes on the LOAD layer; otherwise it goes on the
    // SYSTEM_ERROR layer.
    var layer = ( FadeView.instance.isFadeOut || FadeView.instance.isFadeWait ) ? CanvasManager.Layer.LOAD : CanvasManager.Layer.SYSTEM_ERROR;
    return UIUtil.CreatePanelUI<LoadingWindow>( UI_PATH, layer );
  }

  /*-------------------------------------------------------------------------------------*/
  /// <summary>
  /// Opens the session's loading window (NetManager's, which the login it covers closes), with
  /// its tips when isMsg; onOpen, when given, is told once it is open.
  /// </summary>
  public static LoadingWindow OpenInstance( InitialFrameText text, bool isMsg, System.Action onOpen, LoadingState state )
  {
    // onOpen is called right after this call returns, and the window is then read back from
    // NetManager instead of being created here.
    NetManager.inst.CreateLoadingWindow( isMsg );
    if( onOpen != null ) {
      onOpen();
    }
    return NetManager.inst.loadingWindow.GetComponent<LoadingWindow>();
  }

  /*-------------------------------------------------------------------------------------*/
  public void DisplayTips()
  {
    tipsViewer.Show();
  }

  /*-------------------------------------------------------------------------------------*/
  public void ChangeACShopLoadMode()
  {
    // Shop mode hides the logo background and tips, and lifts the main bar to the shop position.
    isACShop = true;
    backGroundImage.gameObject.SetActive( false );
    tipsViewer.Hide();
    SetMainProgressPos( MAIN_PROGRESS_SHOP_POS );
  }

  /*-------------------------------------------------------------------------------------*/
  public void LogoNoDisplay()
  {
    backGroundImage.gameObject.SetActive( false );
  }

  //--------------------------------------------------------------------------------
  public void SetSubProgressView( bool flag )
  {
    subProgress.gameObject.SetActive( flag );
  }

  //--------------------------------------------------------------------------------
  public void SetNetIndicatorView( bool flag )
  {
    netIndicator.gameObject.SetActive( flag );
  }

  /*-------------------------------------------------------------------------------------*
   * UnityMessage
   *-------------------------------------------------------------------------------------*/
  void Awake()
  {
    // The main bar clamps 0 up to 0.01, which differs from its starting 0, so it reports a change
    // and also resets the sub bar. The sub bar is still active at that point, so its background is
    // hidden before it is turned off below.
    SetMainProgress( 0.0f );
    tipsViewer.Hide();
    SetSubProgressView( false );
    SetNetIndicatorView( false );
  }

  /*-------------------------------------------------------------------------------------*/
  void Start()
  {
    // Start runs after Awake has hidden the tips, so TipsSetting only acts if something has shown
    // the tips viewer in between.
    this.netIndicator.Init();
    TipsSetting();
  }

  /*-------------------------------------------------------------------------------------*/
  void TipsSetting()
  {
    // Bars keep their current positions when the tips viewer is inactive or InitSetting reports no
    // tips.
    if( !this.tipsViewer.gameObject.activeSelf ) return;
    bool isExistsTips = this.tipsViewer.InitSetting();
    if( isExistsTips ) {
      SetMainProgressPos( MAIN_PROGRESS_TIPS_POS );
      SetSubProgressPos( SUB_PROGRESS_TIPS_POS );
    }
  }

  /*-------------------------------------------------------------------------------------*/
  void Update()
  {
    // The sub bar's grade mark only moves while the sub bar is active, but the main bar's mark
    // moves every frame.
    mainProgress.UpdateGradeImagePosition();
    if( this.subProgress.gameObject.activeSelf ) {
      subProgress.UpdateGradeImagePosition();
    }
    
    this.netIndicator.ConfirmState();
  }

  /*-------------------------------------------------------------------------------------*/
  public void SetMainProgress( float value )
  {
    // isReset is true only when the clamped main value differs from the last one, so sub progress
    // starts over at each new main step. For example, going from 0.5 to 0.6 clears the sub bar,
    // and setting 0.6 again leaves it alone.
    var isReset = this.mainProgress.SetProgressValue( value );
    if( isReset ) {
      SetSubProgress( 0f );
    }
  }

  /*-------------------------------------------------------------------------------------*/
  public void SetSubProgress( float value = 0f )
  {
    this.subProgress.SetProgressValue( value );
  }

  /*-------------------------------------------------------------------------------------*
   * 別シーンから呼ぶ
   *-------------------------------------------------------------------------------------*/
  public void SetProgressBarPos_GameLogoSceneLoadingBgDisp( float mainY , float subY)
  {
    // Both offsets are added to a base height of 400. For example, mainY -8 gives 392, the same
    // height as the shop position.
    SetMainProgressPos( new Vector3( 0f, 400+mainY) );
    SetSubProgressPos( new Vector3( 0f, 400+subY ) );
  }

  /*--------------------------------------------------------------------------------*/
  public void SetMainProgressPos( Vector3 pos )
  {
    // anchoredPosition takes a Vector2, so the z of pos is dropped.
    this.mainProgress.gameObject.RectTransform().anchoredPosition = pos;
  }

  /*--------------------------------------------------------------------------------*/
  private void SetSubProgressPos( Vector3 pos )
  {
    this.subProgress.gameObject.RectTransform().anchoredPosition = pos;
  }


  /// <summary>
  /// The texture loaded by ChangeLogoToLoadingImage is held here so it can be destroyed when it is
  /// replaced or when the window is destroyed.
  /// </summary>
  private Texture2D randomBackgroundTexture;

  /*--------------------------------------------------------------------------------*/
  public void ChangeLogoToLoadingImage()
  {
    // With no entry returned, the logo, bar positions and image all stay as they were.
    LoadingImageElement data = GlobalResources.GLOBAL_RESOURCES.loadingImageData.GetRandomLoadingImage();
    if (data == null) return;

    SetProgressBarPos_GameLogoSceneLoadingBgDisp( data.main_progress_y, data.sub_progress_y );

    this.backGroundImage.gameObject.SetActive( false );

    // The fullscreen image is shown even when the texture fails to load; in that case it keeps
    // whatever texture it already had.
    this.fullscreenImage.gameObject.SetActive( true );

    // The earlier texture is destroyed once a new one has loaded, so switching images repeatedly
    // does not leave unused textures behind.
    var newTexture = data.LoadTexture();
    if( newTexture )
    {
      DestroyRandomLoadingTexture();
      this.randomBackgroundTexture = newTexture;
      this.fullscreenImage.texture = this.randomBackgroundTexture;
    }
  }

  /*--------------------------------------------------------------------------------*/
  void OnDestroy()
  {
    // Releases the loaded texture along with the window.
    DestroyRandomLoadingTexture();
  }

  /*--------------------------------------------------------------------------------*/
  private void DestroyRandomLoadingTexture()
  {
    if (this.randomBackgroundTexture != null) Destroy(this.randomBackgroundTexture);
  }

  #endregion
}
/*---------------------------------------------------------------------------------------*/
} // namespace UGUI
/*---------------------------------------------------------------------------------------*/
