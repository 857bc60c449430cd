/*
 * Runs the account migration flow as Unity coroutines on a temporary GameObject. Execute and
 * ExecuteSms create a manager, yield on the coroutine it starts, then destroy the object. The
 * general flow loops between a main window and a sign-in selection window. It dispatches to
 * account-menu, Google sign-in or SMS calling steps, which nested subclasses override per
 * platform. The SMS flow shows one selection window and runs either the calling or the register
 * step, and every step reports back through a callback that finally feeds the caller's dest.
 */
namespace Torrelix {
    using System;
    using System.Collections;
    using UnityEngine;

    using auth;
    using com.garnorex.auth;
    using PaidShop;

    /// <summary>
    /// Class to control account migration process.
    /// </summary>
    public class InheritingManager : MonoBehaviour {

        /// <summary>
        /// Android implementation of an inheriting manager.
        /// </summary>
        protected class Android : InheritingManager {

            public Android() : base() { }

            /// <summary>
            /// Starts to inherit account by using google sign in.
            /// </summary>
            /// <returns></returns>
            protected override Coroutine StartInherit(Action<bool> dest) {
                // Passing true for the Google flag lets the selection window offer Google sign-in,
                // unlike the base and iOS versions.
                return base.StartCoroutine(this.StartInheritInternal(dest, true, true, true));
            }

            protected override System.Collections.IEnumerator StartInheritGoogleSignIn(Action<bool> dest)
            {
                // Stays UNKNOWN if the sign-in callback never fires, and the success check then
                // decides on that value.
                AuthResultCode resultCode = AuthResultCode.UNKNOWN;
                yield return Context.AlvotoAuthService.GoogleSignIn( ( code, change ) => { resultCode = code; } );

                if ( Context.AlvotoAuthService.isGoogleSignInSuccess( resultCode ) )
                {
                    dest( true );
                }
                else
                {
                    // Only these two codes lead to cache deletion and the close dialog; any other
                    // failure just reports false, so the selection window comes back.
                    if ( resultCode == AuthResultCode.ERROR_CANT_FIND_GOOGLE_ACCOUNT ||
                         resultCode == AuthResultCode.ERROR_PERMISSION_CANCELLED )
                    {
                        // 引き継ぎ中にネットワークエラーが起きた場合など、引き継ぎ終了時にキャッシュを削除しないとエラーが起きてしまう。
                        PaidShopUtil.DeleteCache();
                        // アプリケーションを終了します。
                        yield return DialogUtil.ApplicationCloseDialog();
                    }

                    dest( false );
                }
            }
        }

        /// <summary>
        /// iOS implementation of an inheriting manager.
        /// </summary>
        protected class iOS : InheritingManager {

            public iOS() : base() { }

            /// <summary>
            /// Starts to inherit account.
            /// </summary>
            /// <returns></returns>
            protected override Coroutine StartInherit(Action<bool> dest) {
                // Google sign-in is disabled here, so only the account and SMS choices are
                // offered.
                return base.StartCoroutine(this.StartInheritInternal(dest, true, false, true));
            }
        }

        /// <summary>
        /// Editor implementation of an inheriting manager.
        /// </summary>
        protected class Editor : InheritingManager {

            public Editor() : base() { }

            /// <summary>
            /// Starts to inherit account.
            /// </summary>
            /// <returns></returns>
            protected override Coroutine StartInherit(Action<bool> dest) {
                return base.StartCoroutine(this.StartInheritInternal(dest, true, true, true));
            }

            /// <summary>
            /// Simulates the calling process.
            /// </summary>
            protected override IEnumerator StartCallingSmsAuth(Action<SMSAuth.SMSAuthResultCode> dest) {
                // Both simulated SMS steps wait one second and report ClosedByWeb, which is not
                // CallingSuccess, so SMS migration always fails in the editor and the selection
                // window reappears.
                yield return new WaitForSeconds(1f);
                dest(SMSAuth.SMSAuthResultCode.ClosedByWeb);
            }

            /// <summary>
            /// Simulates the regist process.
            /// </summary>
            protected override IEnumerator StartRegisterSmsAuth(Action<SMSAuth.SMSAuthResultCode> dest) {
                yield return new WaitForSeconds(1f);
                dest(SMSAuth.SMSAuthResultCode.ClosedByWeb);
            }
        }

        public InheritingManager() { }

        /// <summary>
        /// Creates manager class.
        /// </summary>
        /// <returns>Manager class corresponds to the platform.</returns>
        protected static InheritingManager Create() {
            // The GameObject name comes from Module.gxm; the Android component is added on every
            // platform, so its overrides (Google sign-in enabled) are what run.
            GameObject obj = new GameObject( Module.gxm<String>( 3570129452u ) );
            InheritingManager.Android manager = obj.AddComponent<InheritingManager.Android>();
            return manager;
        }

        /// <summary>
        /// Execute account migration process.
        /// </summary>
        /// <returns></returns>
        public static IEnumerator Execute(Action<bool> dest) {
            InheritingManager manager = InheritingManager.Create();
            // The coroutine runs on the manager's own MonoBehaviour, so the object is destroyed
            // only after it finishes; destroying it earlier would stop the flow.
            yield return manager.StartInherit(dest);
            UnityEngine.Object.Destroy( manager.gameObject );
        }

        /// <summary>
        /// Starts to inherit account.
        /// </summary>
        /// <returns></returns>
        protected virtual Coroutine StartInherit(Action<bool> dest) {
            // Base flags: account and SMS enabled, Google sign-in off.
            return base.StartCoroutine(StartInheritInternal(dest, true, false, true));
        }

        /// <summary>
        /// Starts to inherit account.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator StartInheritInternal(Action<bool> dest, bool isAccount, bool isGoogleSignIn, bool isSms) {
            // Declared outside the loop because it is also the value sent to dest: true after a
            // successful step, false when the main window is declined.
            var isInherit = false;

            // Outer loop: each pass shows the main window, and it ends when the user declines or a
            // step succeeds; otherwise the main window is shown again.
            while (true) {
                var inheritingType = SelectSignInWindow.InheritingType.Unknown;
                var isSuccess = false;

                yield return InheritingMainWindow.ShowWindow(res => { isInherit = res; });
                if (!isInherit) {
                    break;
                }

                // Inner loop repeats the selection window while the choice is Unknown; a failed
                // step resets the choice to Unknown so the user is asked again.
                while (inheritingType == SelectSignInWindow.InheritingType.Unknown) {
                    yield return SelectSignInWindow.ShowWindow(type => { inheritingType = type; }, isAccount, isGoogleSignIn, isSms);
                    // A selection equal to the enum's default value leaves the inner loop with
                    // isSuccess false, so the outer loop returns to the main window.
                    if (inheritingType == default(SelectSignInWindow.InheritingType)) {
                        break;
                    }

                    // Reset so a value left over from an earlier failed attempt cannot count for
                    // this one.
                    isSuccess = false;
                    switch(inheritingType) {
                        case SelectSignInWindow.InheritingType.GarnorexAccount:
                            yield return this.StartInheritGarnorexAccount(res => { isSuccess = res; });
                            if (isSuccess) {
                                // This break only leaves the switch; the choice stays non-Unknown,
                                // so the inner loop ends and the outer check sees success.
                                break;
                            }
                            inheritingType = SelectSignInWindow.InheritingType.Unknown;
                            break;
                        case SelectSignInWindow.InheritingType.GoogleSignIn:
                            yield return this.StartInheritGoogleSignIn(res => { isSuccess = res; });
                            if (isSuccess) {
                                break;
                            }
                            inheritingType = SelectSignInWindow.InheritingType.Unknown;
                            break;
                        case SelectSignInWindow.InheritingType.SmsAuth:
                            // Only CallingSuccess counts; any other SMS result sends the user back
                            // to the selection window.
                            yield return this.StartCallingSmsAuth(res => { isSuccess = res == SMSAuth.SMSAuthResultCode.CallingSuccess; });
                            if (isSuccess) {
                                break;
                            }
                            inheritingType = SelectSignInWindow.InheritingType.Unknown;
                            break;
                        // An unhandled choice leaves inheritingType unchanged, so the inner loop
                        // ends with isSuccess false.
                        default:
                            break;
                    }
                }

                if (isSuccess) {
                    break;
                }
            }
            
            // Example: the user accepts the main window, Google sign-in fails, then account login
            // succeeds, giving dest(true); declining at the main window gives dest(false).
            if (dest != null) dest(isInherit);
        }

        /// <summary>
        /// Starts to inherit account by using Garnorex account menu.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator StartInheritGarnorexAccount(Action<bool> dest) {
            // Stays false if the menu's callback never runs.
            var isAccountLogin = false;

            // Success is decided by the service's authForm after the menu closes, not by the
            // callback's code, so any login that leaves the form set to GarnorexAccount counts.
            yield return Context.AlvotoAuthService.ShowGarnorexAccountMenu(( code, change ) => { isAccountLogin = Context.AlvotoAuthService.authForm == AuthenticationFrom.GarnorexAccount; });
            
            dest(isAccountLogin);
        }

        /// <summary>
        /// Starts to inherit account by using google sign in.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator StartInheritGoogleSignIn(Action<bool> dest) {
            // The base version reports failure at once; only the Android subclass performs a real
            // Google sign-in.
            dest(false);
            yield break;
        }

        /// <summary>
        /// Starts to inherit by calling process.
        /// </summary>
        protected virtual IEnumerator StartCallingSmsAuth(Action<SMSAuth.SMSAuthResultCode> dest) {
            // Default reported if CallingAccount never invokes its callback.
            var result = SMSAuth.SMSAuthResultCode.ClosedByUser;
            
            yield return Context.AlvotoAuthService.CallingAccount(res => { result = res; });

            // These two codes get an error window before the result is reported; the caller still
            // treats them as failure.
            if (result == SMSAuth.SMSAuthResultCode.AuthKeyFormatError ||
                result == SMSAuth.SMSAuthResultCode.WebPageError) {
                yield return ErrorSmsAuth();
            }

            dest(result);
        }

        /// <summary>
        /// Starts to inherit by regist process.
        /// </summary>
        protected virtual IEnumerator StartRegisterSmsAuth(Action<SMSAuth.SMSAuthResultCode> dest) {
            // Default reported if RegisterAccount never invokes its callback.
            var result = SMSAuth.SMSAuthResultCode.ClosedByUser;

            // No error window here, unlike the calling step; the raw result is passed on.
            yield return Context.AlvotoAuthService.RegisterAccount(res => { result = res; });
            
            dest(result);
        }

        /// <summary>
        /// Error window coroutine.
        /// SMS authentication is finished when enter "PASSWORD" not "SMS-AUTH KEY".
        /// </summary>
        protected virtual IEnumerator ErrorSmsAuth() {
            OkWindowExec window = null;
            // The OK callback does nothing; the message joins StringTable.LoginUI_Error with a
            // string from Module.gxo.
            window = OkWindowExec.Create(
                (res) => { },
                string.Empty,
                StringTable.LoginUI_Error + Module.gxo<String>( 1411460625u ) );
            // A Unity object converts to false once destroyed, so this waits until the window has
            // been closed and removed.
            yield return new WaitWhile(() => window);
        }

        /// <summary>
        /// Execute account migration process.
        /// </summary>
        /// <returns></returns>
        public static IEnumerator ExecuteSms(Action<bool> dest) {
            InheritingManager manager = InheritingManager.Create();
            // Same create, run, destroy order as Execute, for the same reason: the coroutine lives
            // on the manager.
            yield return manager.StartSmsInherit(dest);
            UnityEngine.Object.Destroy( manager.gameObject );
        }

        /// <summary>
        /// Starts to inherit account by using SMS sending.
        /// </summary>
        /// <returns></returns>
        protected virtual Coroutine StartSmsInherit(Action<bool> dest) {
            // Runs the SMS-only flow on this manager; no subclass here overrides it, so every
            // platform uses this version.
            return base.StartCoroutine(StartSmsInheritInternal(dest, true, false, true));
        }

        /// <summary>
        /// Starts to inherit account by using SMS sending.
        /// </summary>
        /// <returns></returns>
        protected virtual IEnumerator StartSmsInheritInternal(Action<bool> dest, bool isAccount, bool isGoogleSignIn, bool isSms) {
            bool isInherit = false;
            SelectSmsAuthWindow.SmsAuthType inheritingType = default(SelectSmsAuthWindow.SmsAuthType);
            // Single pass: unlike the general flow, a failed step is not retried and the result
            // goes straight to dest.
            yield return SelectSmsAuthWindow.ShowWindow(type => { inheritingType = type; });
            switch(inheritingType) {
                case SelectSmsAuthWindow.SmsAuthType.Calling:
                    yield return StartCallingSmsAuth(res => { isInherit = res == SMSAuth.SMSAuthResultCode.CallingSuccess; });
                    if( isInherit ) {
                        break;
                    }
                    inheritingType = SelectSmsAuthWindow.SmsAuthType.Unknown;
                    break;
                case SelectSmsAuthWindow.SmsAuthType.Register:
                    // Registration is judged by the same CallingSuccess code as the calling step.
                    yield return this.StartRegisterSmsAuth(res => { isInherit = res == SMSAuth.SMSAuthResultCode.CallingSuccess; });
                    if( isInherit ) {
                        break;
                    }
                    inheritingType = SelectSmsAuthWindow.SmsAuthType.Unknown;
                    break;
                default:
                    break;
            }
            // isInherit is true only when the chosen step returned CallingSuccess.
            if(dest != null) dest(isInherit);
        }
    }
}
