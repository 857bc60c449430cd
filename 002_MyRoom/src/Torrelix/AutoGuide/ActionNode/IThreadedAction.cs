namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that, while unfinished, can hand control to a node running beside it.
    /// </summary>
    public interface IThreadedAction
    {
        bool IsThreaded { get; set; }

        IActionNode ThreadedNode { get; set; }
    }
}
