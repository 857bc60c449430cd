/*
 * Compares an integer read from GlobalParameter for valueType against comparisonValue with the
 * chosen operator. The test is given to ConditionBaseActionNode through the constructor.
 */
namespace Torrelix.AutoGuide.ActionNode
{
    public class CustomConditionActionNode : ConditionBaseActionNode
    {
        public ParameterType valueType;
        public enum ComparisonType
        {
            LessThan,
            LessOrEqual,
            Equal,
            GreaterOrEqual,
            GreaterThan
        }

        public ComparisonType comparisonType;
        public int comparisonValue;

        /// <summary>
        /// The static check is passed to the base, which calls it with this node as sender; this is
        /// why checkCondition casts.
        /// </summary>
        public CustomConditionActionNode() : base(checkCondition)
        {
            
        }

        private static bool checkCondition(IActionNode sender)
        {
            var node = (CustomConditionActionNode)sender;

            // For example, a value of 5 with GreaterOrEqual and comparisonValue 3 returns true.
            int value = (int)GlobalParameter.Get(node.valueType);
            int comp = node.comparisonValue;

            switch (node.comparisonType)
            {
                case ComparisonType.LessThan:
                    return value < comp;
                case ComparisonType.LessOrEqual:
                    return value <= comp;
                case ComparisonType.Equal:
                    return value == comp;
                case ComparisonType.GreaterOrEqual:
                    return value >= comp;
                case ComparisonType.GreaterThan:
                    return value > comp;
                // An enum value outside the five defined cases never passes.
                default:
                    return false;
            }
        }
    }
}
