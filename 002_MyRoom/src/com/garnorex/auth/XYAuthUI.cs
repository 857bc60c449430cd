/*
 * Drives the login panels of one prefab. It has six serialized windows, and at most one of them is
 * shown and tracked in m_FocusWin. Each Open method hides the current window, focuses another and
 * fills its fields, often from m_Account, the last account name used. Button handlers read the
 * inputs from the focused window, store the name in m_Account and pass the request on to
 * AuthService, which must be assigned after Create. With no service set, most handlers do nothing.
 */
using UnityEngine;
using UGUI;

namespace com.garnorex.auth
{
	public class XYAuthUI : MonoBehaviour
	{
        /// <summary>
        /// These read whichever window has focus. Before the first Open call m_FocusWin is null, so
        /// reading them throws.
        /// </summary>
        public string InputName { get { return m_FocusWin.InputName; } }
        public string InputPass { get { return m_FocusWin.InputPass; } }
        public string InputVerifyCode { get { return m_FocusWin.InputVerifyCode; } }

        public GarnorexAuth.Norvelin AuthService { get { return m_AuthService; } set { m_AuthService = value; } }

        [SerializeField]
		private XYAuthWindow m_SelectWin;
        [SerializeField]
        private XYAuthWindow m_LoginWin;
        [SerializeField]
        private XYAuthWindow m_RegisterWin;
        [SerializeField]
        private XYAuthWindow m_ModifyPasswordWin;
        [SerializeField]
        private XYAuthWindow m_AutoLoginWin;
        [SerializeField]
        private XYAuthWindow m_LoginErrorWin;

        private XYAuthWindow m_FocusWin;


        private GarnorexAuth.Norvelin m_AuthService;
        /// <summary>
        /// 登录的账户
        /// </summary>
        private string m_Account;
        /// <summary>
        /// 是否自动登录
        /// </summary>
        private bool m_AutoLogin;
        public static XYAuthUI Create()
        {
            // Awake hides every window, so nothing is visible until an Open method is called.
            XYAuthUI ui = UIUtil.CreateUI<XYAuthUI>("Prefabs/XAuth/norvelinui", CanvasManager.Layer.Top);
            return ui;
        }

        void Awake()
        {
            m_SelectWin.SetActive(false);
            m_LoginWin.SetActive(false);
            m_RegisterWin.SetActive(false);
            m_ModifyPasswordWin.SetActive(false);
            m_AutoLoginWin.SetActive(false);
            m_LoginErrorWin.SetActive(false);
            // Auto-login starts on. SetAutologin changes it, and Login passes it to XYAuthLogin.
            m_AutoLogin = true;
        }

        /// <summary>
        /// 打开注册登录框
        /// </summary>
        public void OpenSelectWin()
        {
            // m_FocusWin is null only before the first Open call. After that the previous window
            // is hidden, so one panel shows at a time.
            if (m_FocusWin != null)
            {
                m_FocusWin.SetActive(false);
            }
            m_FocusWin = m_SelectWin;
            m_FocusWin.SetActive(true);
        }

        /// <summary>
        /// 打开自动登录或者确认登录窗口
        /// </summary>
        /// <param name="_account"></param>
        /// <param name="_showButton"></param>
        public void OpenLoginStartWin(string _account, bool _showButton)
        {
            if (m_FocusWin != null)
            {
                m_FocusWin.SetActive(false);
            }
            m_FocusWin = m_AutoLoginWin;
            m_Account = _account;
            m_FocusWin.SetActive(true);
            // Login and SelectWechatLogin pass false here after sending their request.
            m_FocusWin.ShowOKButton(_showButton);

            // The account is appended to a fixed prefix for display.
            m_FocusWin.LoginText = "归还安忱" + m_Account;
        }

        /// <summary>
        /// 打开登录界面
        /// </summary>
        public void OpenLoginInputWin()
        {
            if (m_FocusWin != null)
            {
                m_FocusWin.SetActive(false);
            }
            m_FocusWin = m_LoginWin;
            // Fills in the last account name so the user only has to type the password. The
            // password field is cleared every time.
            m_FocusWin.InputName = m_Account;
            m_FocusWin.InputPass = string.Empty;

            m_FocusWin.SetActive(true);
            
        }

        /// <summary>
        /// 打开修改密码界面
        /// </summary>
        public void OpenModifyPasswordWin()
        {
            if (m_FocusWin != null)
            {
                m_FocusWin.SetActive(false);
            }
            m_FocusWin = m_ModifyPasswordWin;
            m_FocusWin.InputName = m_Account;
            m_FocusWin.InputPass = string.Empty;
            m_FocusWin.InputVerifyCode = string.Empty;

            m_FocusWin.SetActive(true);

        }

        /// <summary>
        /// 打开注册界面
        /// </summary>
        public void OpenRegisterWin()
        {
            if (m_FocusWin != null)
            {
                m_FocusWin.SetActive(false);
            }
            m_FocusWin = m_RegisterWin;
            m_FocusWin.InputName = m_Account;
            m_FocusWin.InputPass = string.Empty;
            m_FocusWin.InputVerifyCode = string.Empty;

            m_FocusWin.SetActive(true);

        }

        public void OpenLoginErrorWin(string msg)
        {
            if (m_FocusWin != null)
            {
                m_FocusWin.SetActive(false);
            }
            m_FocusWin = m_LoginErrorWin;
            // The error window reuses LoginText to show msg.
            m_FocusWin.LoginText = msg;
            m_FocusWin.SetActive(true);
        }

        //---------------------------以下UGUIButton交互--------------------

        public void Login()
        {
            // Stored first so that later windows fill in this name.
            m_Account = m_FocusWin.InputName;
            if (AuthService != null)
            {
                AuthService.AutoLoginCanceled = false;
                // AutoLoginCanceled is reset before each new request, since AutologinCanceled may
                // have set it. On the next line InputName is read while m_FocusWin is still the
                // login window, because OpenLoginStartWin takes it as an argument before switching
                // focus.
                AuthService.XYAuthLogin(m_FocusWin.InputName, m_FocusWin.InputPass, m_AutoLogin);
                //界面已经被actor引用了  所以这里不再关至
                OpenLoginStartWin(m_FocusWin.InputName, false);
            }
        }

        /// <summary>
        /// 执行修改密码
        /// </summary>
        public void ModifyPassword()
        {
            m_Account = m_FocusWin.InputName;

            if (AuthService != null)
            {
                // Unlike Login, no window change follows, so the modify window stays open with its
                // inputs.
                AuthService.ModifyPWD(m_FocusWin.InputName, m_FocusWin.InputPass, m_FocusWin.InputVerifyCode);
            }
        }

        /// <summary>
        /// 执行注册账户
        /// </summary>
        public void Register()
        {
            m_Account = m_FocusWin.InputName;
            if (AuthService != null)
            {
                AuthService.RegisterAccount(m_FocusWin.InputName, m_FocusWin.InputPass, m_FocusWin.InputVerifyCode);
            }
        }

        /// <summary>
        /// 发送验证码
        /// </summary>
        public void SentVerifyCode()
        {
            if (AuthService != null)
            {
                // Uses the focused window's name field as the target for the verification code.
                AuthService.SendVerifyCode(m_FocusWin.InputName);
            }
        }
        
        /// <summary>
        /// 设置自动登录 开关
        /// </summary>
        /// <param name="_enable"></param>
        public void SetAutologin(bool _enable)
        {
            m_AutoLogin = _enable;
            // Passes the new value to the login window so its display matches the flag.
            m_LoginWin.SetAutoLogin(m_AutoLogin);
        }

        /// <summary>
        /// 自动登录界面点击取消登录
        /// </summary>
        public void AutologinCanceled()
        {            
            // The select window is shown first, then the service flag is set. Login resets this
            // flag to false.
            OpenSelectWin();
            AuthService.AutoLoginCanceled = true;
        }

        /// <summary>
        /// 玩家选择了微信登录
        /// </summary>
        public void SelectWechatLogin()
        {
            if (AuthService != null)
            {
                AuthService.WechatLogin();
                // Shows the start window with the fixed label in place of an account and without
                // the OK button. m_Account is set to that label too, so a later login window would
                // fill it in.
                OpenLoginStartWin("微信", false);
            }
        }
    }
}
