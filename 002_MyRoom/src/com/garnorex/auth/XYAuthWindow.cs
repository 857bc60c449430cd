/*
 * A Unity UI panel for logging in that exposes the name, password and verification-code input
 * fields and a login label as plain string properties, and toggles an OK button and an auto-login
 * indicator. Callers read and write the field text through the properties, and SetActive shows or
 * hides the panel together with its OK button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.garnorex.auth
{
    public class XYAuthWindow : UiPanelControl
    {
        [SerializeField]
        UnityEngine.UI.InputField	m_nameInput;
        [SerializeField]
        UnityEngine.UI.InputField	m_passInput;
        [SerializeField]
        UnityEngine.UI.InputField	m_verifyCodeInput;
        [SerializeField]
        UnityEngine.UI.Text			m_LoginText;

        [SerializeField]
        GameObject	                m_OKButton                  = null;
        [SerializeField]
        GameObject                  m_AutoLogin                 = null;
        [SerializeField]
        BoxCollider                 m_modul                     = null;
        UIFocusableComponent        m_focus                     = null;


        public string InputName
        {
            get { return m_nameInput.text; }
            set { m_nameInput.text = value; }
        }

        public string InputPass
        {
            get { return m_passInput.text; }
            set { m_passInput.text = value; }
        }

        public string InputVerifyCode
        {
            get { return m_verifyCodeInput.text; }
            set { m_verifyCodeInput.text = value; }
        }

        public string LoginText
        {
            get { return m_LoginText.text; }
            set { m_LoginText.text = value; }
        }

        public string DefaultText
        {
            // The name field's placeholder must be a Text component; otherwise the as-cast yields
            // null.
            set {
                Text t = m_nameInput.placeholder as Text;
                t.text = value;
            }
        }

        void Start()
        {        }

        /// <summary>
        /// Hiding or showing the panel also hides or shows the OK button, so reopening the panel
        /// shows the button again.
        /// </summary>
        public void SetActive( bool enable )
        {
            gameObject.SetActive(enable);

            ShowOKButton( enable );
        }

        public void ShowOKButton( bool enable )
        {
            // The OK button is optional; when it is unassigned, the call does nothing.
            if( m_OKButton != null )
            {
                m_OKButton.SetActive( enable );
            }
        }

        public void SetAutoLogin( bool enable )
        {
            if( m_AutoLogin != null )
            {
                // Auto-login state is shown only by swapping the sprite name, so this object must
                // carry a UISprite component.
                m_AutoLogin.GetComponent<UISprite>().spriteName = enable ? "Normal Toggle On" : "Normal Toggle Off";
            }
        }
    }
}
