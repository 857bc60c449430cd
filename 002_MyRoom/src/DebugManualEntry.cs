using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// Empty panel; all behaviour comes from UiPanelControl.
/// </summary>
public class DebugManualEntry : UiPanelControl
{

}
