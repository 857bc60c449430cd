using Connect;
using UnityEngine;


public partial class FieldPlayerController : MonoBehaviour
{
}
