/*
 * Builds the window for restoring deleted characters from a prefab and wires its parts together.
 * Outside code fills it in through label setters and through the exposed list, pager and avatar
 * preview. Clicks on children named "OkButton" or "CancelButton", and the back key, are turned
 * into the OnOkButtonClick and OnCancelButtonClick events. The preview camera is on only while the
 * window is enabled, and its setting comes from the background sprite's transform.
 * SetFocusComponent copies the list bars as they are when it runs, so call it after they exist.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace RestorationDeletedCharacter.UI
{
  public class RestorationDeletedCharacterWindow : UiPanelControl
  {
    [SerializeField] private UILabel titleLabel;

    [SerializeField] private UILabel okButtonLabel;

    [SerializeField] private UILabel cancelButtonLabel;

    [SerializeField] private UILabel listDescriptionLabel;
    [SerializeField] private ScrollBarPanel_lambda scrollBarPanel;
    [SerializeField] private BarPageControl barPageController;
    [SerializeField] private UILabel previewTitleLabel;
    [SerializeField] private AvatarPreview avatarPreviewer;
    [SerializeField] private UISprite previewBackSprite;

    private UIFocusableComponent focusComponent;

    /// <summary>
    /// Handlers are combined into a field that starts as a no-op delegate, so raising the event
    /// with no subscribers does not throw.
    /// </summary>
    public event Action OnOkButtonClick
    {
      add   => onOkButtonClick = ( Action ) CombineDelegates( onOkButtonClick, value );
      remove => onOkButtonClick = ( Action ) RemoveDelegate( onOkButtonClick, value );
    }

    public event Action OnCancelButtonClick
    {
      add   => onCancelButtonClick = ( Action ) CombineDelegates( onCancelButtonClick, value );
      remove => onCancelButtonClick = ( Action ) RemoveDelegate( onCancelButtonClick, value );
    }

    public string TitleLabel
    {
      set => SetLabelText( titleLabel, value );
    }

    public string OkButtonLabel
    {
      set => SetLabelText( okButtonLabel, value );
    }

    public string CancelButtonLabel
    {
      set => SetLabelText( cancelButtonLabel, value );
    }

    public string ListDescriptionLabel
    {
      set => SetLabelText( listDescriptionLabel, value );
    }

    public ScrollBarPanel_lambda ScrollBarPanel => this.scrollBarPanel;

    public BarPageControl BarPageController => this.barPageController;

    public string PreviewTitleLabel
    {
      set => SetLabelText( previewTitleLabel, value );
    }

    public AvatarPreview AvatarPreviewer => this.avatarPreviewer;

    public static RestorationDeletedCharacterWindow Create()
    {
      // The prefab is created under GameConstants.UI_ROOT_PATH with the active flag set to true.
      // GetComponent returns null if the prefab lacks this component.
      var object_    = CreateUiObject( GameConstants.UI_ROOT_PATH, "UI/RestorationDeletedCharacterWindow", true );
      var component_ = object_.GetComponent<RestorationDeletedCharacterWindow>();
      return component_;
    }

    protected override void Awake()
    {
      base.Awake();
    }

    private void Start()
    {
      // The preview camera takes the background sprite's local position and local scale, so moving
      // or resizing that sprite changes the preview setting.
      avatarPreviewer.SetPreviewCameraSetting( GetLocalPosition( GetTransform( previewBackSprite ) ), GetLocalScale( GetTransform( previewBackSprite ) ) );
    }

    public void SetFocusComponent()
    {
      // BarList is copied at call time, so bars added later are not focusable unless this method
      // runs again.
      var compList = new List<GameObject>( scrollBarPanel.BarList );
      // Focus order is the list bars, then the left arrow, the page input, the right arrow, OK and
      // Cancel. With five bars, for example, OK is the ninth entry.
      compList.Add( GetLeftArrowObject( barPageController ) );
      compList.Add( GetPageInputObject( barPageController ) );
      compList.Add( GetRightArrowObject( barPageController ) );
      // The label's parent object stands in for the button, so each button label must be a direct
      // child of its button object.
      compList.Add( GetGameObject( GetParent( GetTransform( okButtonLabel ) ) ) );
      compList.Add( GetGameObject( GetParent( GetTransform( cancelButtonLabel ) ) ) );
      // Each call replaces the stored reference with a new focusable component in vertical mode,
      // owned by this window's object.
      focusComponent = CreateFocusableComponent( compList, UIFocusableComponent.OperationMode.VERTICAL, GetOwnGameObject( this ), true, null, false );
    }

    public override void OnChildClick( GameObject component )
    {
      var name = GetObjectName( component );
      // Names must match exactly, and clicks on any other child are ignored.
      if( name == "OkButton" )
      {
        onOkButtonClick();
        return;
      }

      if( name == "CancelButton" )
      {
        onCancelButtonClick();
        return;
      }
    }

    public override void OnBackKey()
    {
      // The back key has the same effect as pressing Cancel.
      onCancelButtonClick();
    }

    private void OnEnable()
    {
      // Enabling and disabling the window turns the preview camera on and off with it.
      avatarPreviewer.CameraActive = true;
    }

    private void OnDisable()
    {
      avatarPreviewer.CameraActive = false;
    }

    [System.Diagnostics.DebuggerBrowsableAttribute( System.Diagnostics.DebuggerBrowsableState.Never )]
    private Action onOkButtonClick = () => { };

    [System.Diagnostics.DebuggerBrowsableAttribute( System.Diagnostics.DebuggerBrowsableState.Never )]
    private Action onCancelButtonClick = () => { };

    /// <summary>
    /// These static wrappers route each engine or library call through one small method.
    /// </summary>
    internal static Delegate CombineDelegates( Delegate source, Delegate value )
    {
      return Delegate.Combine( source, value );
    }

    internal static Delegate RemoveDelegate( Delegate source, Delegate value )
    {
      return Delegate.Remove( source, value );
    }

    internal static void SetLabelText( UILabel label, string text )
    {
      label.text = text;
    }

    internal static GameObject CreateUiObject( string rootPath, string prefabPath, bool active )
    {
      return CommonApiBase.CreateUi( rootPath, prefabPath, active );
    }

    internal static Transform GetTransform( Component component )
    {
      // Throws if the component is null, so the serialized fields must be assigned in the prefab.
      return component.transform;
    }

    internal static Vector3 GetLocalPosition( Transform transform )
    {
      return transform.localPosition;
    }

    internal static Vector3 GetLocalScale( Transform transform )
    {
      return transform.localScale;
    }

    internal static GameObject GetLeftArrowObject( BarPageControl control )
    {
      return control.LeftArrowObject;
    }

    internal static GameObject GetPageInputObject( BarPageControl control )
    {
      return control.PageInputObject;
    }

    internal static GameObject GetRightArrowObject( BarPageControl control )
    {
      return control.RightArrowObject;
    }

    internal static Transform GetParent( Transform transform )
    {
      // Returns null for a root transform, and GetGameObject would then throw.
      return transform.parent;
    }

    internal static GameObject GetGameObject( Component component )
    {
      return component.gameObject;
    }

    internal static GameObject GetOwnGameObject( Component component )
    {
      return component.gameObject;
    }

    /// <summary>
    /// The arguments go to UIFocusableComponent.Create unchanged and in the same order.
    /// </summary>
    internal static UIFocusableComponent CreateFocusableComponent( List<GameObject> components, UIFocusableComponent.OperationMode mode, GameObject owner, bool flag, UIDraggablePanel draggablePanel, bool option )
    {
      return UIFocusableComponent.Create( components, mode, owner, flag, draggablePanel, option );
    }

    internal static string GetObjectName( UnityEngine.Object target )
    {
      return target.name;
    }

    internal static bool StringEquals( string left, string right )
    {
      return left == right;
    }
  }
}
