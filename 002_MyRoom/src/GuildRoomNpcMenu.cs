/*
 * Defines a panel whose Awake does nothing and whose Start waits one frame.
 */
using UnityEngine;

public class GuildRoomNpcMenu : UiPanelControl
{

    protected override void Awake()
    {
        
    }

    System.Collections.IEnumerator Start()
    {
        yield return null;
    }
}
