/*
 * Runs one Google sign-in on a temporary GameObject that survives scene loads: a coroutine
 * subscribes a handler, starts the Android helper, waits until the handler records a token, then
 * passes the token to the caller's callback and destroys the object.
 */
using System.Collections;

using UnityEngine;

using System;



public class GoogleSignInService : MonoBehaviour
{
    public static Coroutine GoogleSignInIn (Action<string> dest)
    {
        GameObject go = new GameObject();

        DontDestroyOnLoad(go);

        GoogleSignInService service = go.AddComponent<GoogleSignInService>();
        
        return service.StartCoroutine(GoogleSignInInternal(go, service, dest));
    }

    [System.Diagnostics.DebuggerHidden()]
    static IEnumerator GoogleSignInInternal (GameObject gameObject, GoogleSignInService service, Action<string> dest)
    {
        string token = string.Empty;

        bool  isFinish = false;

        // The handler only stores the result and sets a flag; the coroutine checks the flag each
        // frame, so the callback runs only after sign-in reports back through OnGoogleSignIn.
        Action<string> handler = (res) => 
        {
            token = res;
            isFinish = true;
        };
        
        service.onGoogleSignIn += handler;
        
        service.StartGoogleSignIn();
        
        yield return new WaitUntil ( () => {
            return isFinish;
        });

        // Removing the handler before the object is destroyed stops a later OnGoogleSignIn call
        // from reaching this finished coroutine's closure.
        service.onGoogleSignIn -= handler;

        if(dest != null)
        dest(token);

        Destroy(gameObject);
    }


    protected virtual void StartGoogleSignIn()
    {
        var WEB_CLIENT_ID = "";
        var absolute_path = @"";

        string CRASH_SERVER_URL = "";

        AndroidJavaObject jc = new AndroidJavaObject(@"net.jalsator.common.GoogleSignInHelper");
        jc.Call("StartGoogleSignIn", gameObject.name, WEB_CLIENT_ID, absolute_path, CRASH_SERVER_URL);
    }

    protected virtual event Action<string> onGoogleSignIn;

    protected virtual void OnGoogleSignIn (string param) 
    {
        if (onGoogleSignIn != null) 
        {
            onGoogleSignIn.Invoke(param);
        }
    }
}
