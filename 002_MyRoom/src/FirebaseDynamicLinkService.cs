using System;
using UnityEngine;
using System.Collections;
using Firebase.DynamicLinks;

public class FirebaseDynamicLinkService : MonoBehaviour
{
    public virtual string influx_route_code { get; protected set; }
    public virtual bool isWaitReciveEvent { get; protected set; }

    public static FirebaseDynamicLinkService Create()
    {
        FirebaseDynamicLinkService m_inst = null;

        m_inst = new GameObject("__firebase_dynamic_link_service__").AddComponent<FirebaseDynamicLinkService>();

        return m_inst;
    }
    public virtual IEnumerator Initialize() { yield break; }

    protected class Android : FirebaseDynamicLinkService
    {
        public override IEnumerator Initialize()
        {
#if UNITY_ANDROID
            isWaitReciveEvent = true;

            try
            {
                DynamicLinks.DynamicLinkReceived += OnDynamicLink;
            }
            catch (System.Exception e2)
            {
            }

            float startTime = Time.time;
            
            yield return new WaitUntil(()=> { return (Time.time - startTime) > 3f || influx_route_code != null; });
#endif
            isWaitReciveEvent = false;
            
            yield break;
        }

        protected virtual void OnDynamicLink(object sender, EventArgs args)
        {
            var dynamicLinkEventArgs = args as ReceivedDynamicLinkEventArgs;

            string params_value = dynamicLinkEventArgs.ReceivedDynamicLink.Url.Query;
            influx_route_code = string.Empty;

            string[] query_params = params_value.TrimStart('?').Split('&');

            for (int i = 0; i < query_params.Length; i++)
            {
                string keyvalue = query_params[i];

                string[] keyvalue_pair = keyvalue.Split('=');

                if(keyvalue_pair[0].Equals("deeplink_source"))
                {
                    influx_route_code = keyvalue_pair[1];
                    break;
                }
            }
        }
    }
}
