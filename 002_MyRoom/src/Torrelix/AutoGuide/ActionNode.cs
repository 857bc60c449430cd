/*
 * Maps node type names to the ActionNode classes that implement them, and defines ActionNodeInfo,
 * a plain record of an id, a 2D position, a type name and a parameter dictionary. Find turns a
 * NodeType string into the System.Type to build, and GetKeyList lists every registered name.
 */
using System.Collections;
using System.Collections.Generic;
using UGUI;
using UnityEngine;

namespace Torrelix.AutoGuide
{
	/// <summary>
	/// Plain data holder with public fields and no validation, so any field may be left at its
	/// default.
	/// </summary>
	public class ActionNodeInfo
	{
		public int Id;
		public Vector2 Position;
		public string NodeType;
		/// <summary>
		/// Values are stored as object, so a reader must cast each entry to the type it expects,
		/// and the dictionary itself may be null.
		/// </summary>
		public Dictionary<string, object> Parameter;
	}

	public static class ActionNodeType
	{
		/// <summary>
		/// Keys are the exact class names, compared case-sensitively by the default string
		/// comparer; a node class with no entry here cannot be found by name.
		/// </summary>
		private static readonly Dictionary<string, System.Type> actionNodeType = new Dictionary<string, System.Type>
		{
			{ "FindNearestMonsterActionNode",		typeof(ActionNode.FindNearestMonsterActionNode)},
			{ "MoveActionNode",						typeof(ActionNode.MoveActionNode)},
			{ "DeliverableMoveActionNode",			typeof(ActionNode.DeliverableMoveActionNode)},
			{ "AttackTargetActionNode",				typeof(ActionNode.AttackTargetActionNode)},
			{ "StopActionNode",						typeof(ActionNode.StopActionNode)},
			{ "WaitForSecondsActionNode",			typeof(ActionNode.WaitForSecondsActionNode)},
			{ "RandomPositionActionNode",			typeof(ActionNode.RandomPositionActionNode)},
			{ "RandomPositionInFieldMonsterActionNode", typeof(ActionNode.RandomPositionInFieldMonsterActionNode)},
			{ "MoveToPortalActionNode",				typeof(ActionNode.MoveToPortalActionNode)},
			{ "PlayerTargetSkillActionNode",		typeof(ActionNode.PlayerTargetSkillActionNode)},
			{ "PresetActionNode",					typeof(ActionNode.PresetActionNode)},
			{ "AcceptQuestConditionActionNode",		typeof(ActionNode.AcceptQuestConditionActionNode)},
			{ "CheckCollectQuestActionNode",		typeof(ActionNode.CheckCollectQuestActionNode)},
			{ "CheckDefeatQuestActionNode",			typeof(ActionNode.CheckDefeatQuestActionNode)},
			{ "FindMonsterFieldActionNode",			typeof(ActionNode.FindMonsterFieldActionNode)},
			{ "FindAllMonsterInFieldActionNode",	typeof(ActionNode.FindAllMonsterInFieldActionNode)},
			{ "QuestMapStateConditionActionNode",	typeof(ActionNode.QuestMapStateConditionActionNode)},
			{ "MoveToNPCActionNode",				typeof(ActionNode.MoveToNPCActionNode)},
			{ "CreateDialogActionNode",				typeof(ActionNode.CreateDialogActionNode)},
			{ "DialogFocusActionNode",				typeof(ActionNode.DialogFocusActionNode)},
			{ "ExitQuestMapActionNode",				typeof(ActionNode.ExitQuestMapActionNode)},
			{ "CanUsePortalConditionActionNode",	typeof(ActionNode.CanUsePortalConditionActionNode)},
			{ "ConsumeItemActionNode",				typeof(ActionNode.ConsumeItemActionNode)},
			{ "LoadQuestProgressConditionActionNode",	typeof(ActionNode.LoadQuestProgressConditionActionNode)},
			{ "ReturnHomeActionNode",				typeof(ActionNode.ReturnHomeActionNode)},
			{ "SelfTargetSkillActionNode",			typeof(ActionNode.SelfTargetSkillActionNode)},
			{ "AnyTargetConditionActionNode",		typeof(ActionNode.AnyTargetConditionActionNode)},
			{ "CreateAutoGuideActionNode",			typeof(ActionNode.CreateAutoGuideActionNode)},
			{ "CustomConditionActionNode",			typeof(ActionNode.CustomConditionActionNode)},
			{ "WaitUntilValidStateActionNode",		typeof(ActionNode.WaitUntilValidStateActionNode)},
			{ "ClickNPCActionNode",					typeof(ActionNode.ClickNPCActionNode)},
		};

		/// <summary>
		/// Returns null instead of throwing for an unknown name: Find("MoveActionNode") gives
		/// typeof(ActionNode.MoveActionNode), while Find("moveActionNode") gives null. A null
		/// argument makes ContainsKey throw ArgumentNullException.
		/// </summary>
		public static System.Type Find(string type)
		{
			if (actionNodeType.ContainsKey(type))
			{
				return actionNodeType[type];
			}

			return null;
		}

		/// <summary>
		/// Hands out the dictionary's key collection as a non-generic IEnumerable, so each item
		/// comes out as object, in the dictionary's enumeration order.
		/// </summary>
		public static IEnumerable GetKeyList()
		{
			return actionNodeType.Keys;
		}
	}
}
