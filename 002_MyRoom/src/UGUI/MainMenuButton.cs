/*
 * Drives one main-menu button: it shows the enabled state as a white or gray tint with half-alpha
 * label text, and it shows or hides a selection image. On Awake the label is filled from the
 * string table for a few menu kinds. Each time the object is enabled, CheckEnable asks an
 * owner-supplied callback and the tutorial flag whether a Menu-type button may be used, and stores
 * the result through buttonEnable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UGUI
{
    public class MainMenuButton : ButtonControlBase<MainMenuButton>, ILoadImage
    {
        public enum Type
        {
            Menu = 0,
            Category = 1,
        }

        #region Inspector

        [SerializeField]
        private Type _type = Type.Menu;

        [SerializeField]
        private MainMenuExec.UIManagerKind _menuType;

        [SerializeField]
        private string _texName;

        [SerializeField]
        private AtlasImage _atlasImage;

        [SerializeField]
        private Text _nameText;

        [SerializeField]
        private Image _selectImage;

        #endregion

        private bool _buttonSelected;

        /// <summary>
        /// Both flags start true, so a button appears enabled until CheckEnable or the buttonEnable
        /// setter turns it off.
        /// </summary>
        private bool _tutorialMenuEnable = true;
        private bool _buttonEnable = true;

        public Type type
        {
            get { return _type; }
        }

        public MainMenuExec.UIManagerKind menuType
        {
            get { return _menuType; }
        }

        public string imageName
        {
            get { return _texName; }
        }

        public AtlasImage atlasImage
        {
            get { return _atlasImage; }
        }

        Text nameText
        {
            get { return _nameText; }
        }

        Image selectImage
        {
            get { return _selectImage; }
        }

        /// <summary>
        /// When this is null, CheckEnable leaves the current enabled state as it is.
        /// </summary>
        public Func<MainMenuExec.UIManagerKind, bool> menuEnableCheckFunc { get; set; }

        /// <summary>
        /// Setting this does not repaint the button; the change shows only at the next CheckEnable,
        /// which runs on every OnEnable.
        /// </summary>
        public bool tutorialMenuEnable
        {
            get { return _tutorialMenuEnable; }
            set { _tutorialMenuEnable = value; }
        }

        public bool buttonEnable
        {
            get { return _buttonEnable; }
            set
            {
                _buttonEnable = value;
                // The button's targetGraphic must be assigned, because this line dereferences it
                // without a check.
                button.targetGraphic.color = value ? Color.white : Color.gray;

                if ( nameText )
                {
                    nameText.SetAlpha(value ? 1f:0.5f);
                }
            }
        }

        public bool buttonSelected
        {
            get { return _buttonSelected; }
            set
            {
                _buttonSelected = value;

                if ( selectImage )
                {
                    // The selection image is optional; without it, the flag is stored but nothing
                    // is shown.
                    selectImage.gameObject.SetActive(value);
                }
            }
        }


        protected override void Awake()
        {
            base.Awake();

            if( nameText )
            {
                // The label is set only once, here; any kind other than the three mapped ones gets
                // an empty string.
                nameText.text = GetButtonName( menuType ).GetModifiedMessage();
            }
        }

        void OnEnable()
        {
            CheckEnable();
        }

        /// <summary>
        /// Maps the mail box, web shop and item bag kinds to their string-table entries and returns
        /// string.Empty for all others.
        /// </summary>
        string GetButtonName( MainMenuExec.UIManagerKind type )
        {
            return type == MainMenuExec.UIManagerKind.SHOP_MAIL_BOX ? StringTable.GetStringTable( StringTable.TableData.STR_MAIL_BOX )
                                                                    : type == MainMenuExec.UIManagerKind.WEB_SHOP ? StringTable.GetStringTable( StringTable.TableData.STR_WEB_SHOP )
                                                                                                                  : type == MainMenuExec.UIManagerKind.ITEM_BAG ? StringTable.GetStringTable( StringTable.TableData.STRITEM_BAG )                                                                             
                                                                                                                                                                : string.Empty;
        }

        public void CheckEnable()
        {
            if ( type == Type.Menu )
            {
                if ( menuEnableCheckFunc != null )
                {
                    // tutorialMenuEnable is tested first, so the callback is not called while it
                    // is false. Category buttons are never changed here.
                    buttonEnable = tutorialMenuEnable && menuEnableCheckFunc( menuType );
                }
            }
        }
    }

}
