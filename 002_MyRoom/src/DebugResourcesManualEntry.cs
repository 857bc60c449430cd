/*
 * Panel control adding nothing to UiPanelControl; all its behaviour is inherited.
 */
using UnityEngine;

public class DebugResourcesManualEntry : UiPanelControl
{

}
