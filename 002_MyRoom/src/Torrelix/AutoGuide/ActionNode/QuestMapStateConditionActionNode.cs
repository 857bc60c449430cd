/*
 * A condition node that compares the quest map's current PvState against comparisonValue using
 * comparisonType; checkCondition is passed to the base class as its test.
 */
using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
	public class QuestMapStateConditionActionNode : ConditionBaseActionNode
	{
		public enum ComparisonType
		{
			LessThan,
			LessOrEqual,
			Equal,
			GreaterOrEqual,
			GreaterThan
		}

		public ComparisonType comparisonType;
		public PvController.PvState comparisonValue;

        public QuestMapStateConditionActionNode() : base(checkCondition)
        {

        }

		private static bool checkCondition(IActionNode sender)
		{
			QuestMapStateConditionActionNode thisNode = (QuestMapStateConditionActionNode)sender;
			// Enum comparisons use the underlying integer order of PvState; when there is no
			// QuestMapController instance, the left side falls back to PvState.Non.
			PvController.PvState leftValue = QuestMapController.instance!=null?QuestMapController.instance.GetState():PvController.PvState.Non;
			PvController.PvState rightValue = thisNode.comparisonValue;
			switch(thisNode.comparisonType)
			{
			case ComparisonType.LessThan:		return (leftValue < rightValue);
			case ComparisonType.LessOrEqual:	return (leftValue <= rightValue);
			case ComparisonType.Equal:			return (leftValue == rightValue);
			case ComparisonType.GreaterOrEqual:	return (leftValue >= rightValue);
			case ComparisonType.GreaterThan:	return (leftValue > rightValue);
			}
			// A comparisonType outside the five named values yields false.
			return false;
		}
	}
}
