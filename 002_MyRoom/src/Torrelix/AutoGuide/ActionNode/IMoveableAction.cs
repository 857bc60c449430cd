using UnityEngine;

namespace Torrelix.AutoGuide.ActionNode
{
    /// <summary>
    /// A node that steers the player as if by stick input.
    /// </summary>
    public interface IMoveableAction
    {
        Vector3 SimulateInputDirection { get; }
    }
}
