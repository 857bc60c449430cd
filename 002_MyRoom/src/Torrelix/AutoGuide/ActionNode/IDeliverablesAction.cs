namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that takes a value handed on from an earlier node.
    /// </summary>
    public interface IDeliverablesAction<T> : IActionNode
    {
        void SendParameter(T parameter);

        T GetParameter();
    }
}
