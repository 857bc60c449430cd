namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// One step of an auto-guide chain: started once, updated each frame until IsFinish, then
    /// finished and followed by NextNode.
    /// </summary>
    public interface IActionNode
    {
        bool IsFinish { get; }

        IActionNode NextNode { get; set; }

        void OnStart();

        void OnUpdate();

        void OnFinish();

        void OnFinally();
    }
}
