/*
 * Declares an empty MonoBehaviour component with no fields or behaviour.
 */
using Torrelix.AutoGuide;
using Torrelix.AutoGuide.ActionNode;
using UnityEngine;
using UnityEngine.AI;

public class AutoMoveTest : MonoBehaviour
{
}
