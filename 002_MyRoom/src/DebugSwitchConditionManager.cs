/*
 * Subclass of SwitchConditionManager that adds and overrides nothing of its own.
 */
using UnityEngine;

public class DebugSwitchConditionManager : SwitchConditionManager
{

}
