using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Posts a one-time system chat hint five seconds after this object starts.
/// </summary>
public class TutorialReturnCenter : MonoBehaviour
{
    public TutorialReturnCenter inst;

    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(5.0f);
        // The message is a format string; 40000 fills its first placeholder.
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format(Consts.tut_ReturnCenterMessage, 40000));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
