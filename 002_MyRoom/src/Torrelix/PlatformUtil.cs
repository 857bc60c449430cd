/*
 * Lazily creates one shared PlatformUtil, which is always the nested Android subclass, on first
 * access to instance. Context forwards a static call to that instance's protected virtual method.
 * The shown subclass does not override it, so the call does nothing.
 */
namespace Torrelix
{
    public class PlatformUtil
    {
        public PlatformUtil()
        { }

        protected class Android : PlatformUtil
        {
        }

        private static PlatformUtil _instance;
        public static PlatformUtil instance
        {
            get
            {
                if (_instance != null)
                    return _instance;
                else 
                {
                    _instance = Create();
                    return _instance;
                }
            }
        }

        private static PlatformUtil Create() 
        {
            PlatformUtil instance = null;

            instance = new Android();

            return instance;
        }

        public class Context
        {
            /// <summary>
            /// Static entry point that lets outside callers reach the protected method through the
            /// shared instance.
            /// </summary>
            public static void ClearGarnorexAuthInfo() 
            {
                PlatformUtil.instance.ClearGarnorexAuthInfo();
            }
        }
    
        protected virtual void ClearGarnorexAuthInfo()
        {
        }
    }
}
