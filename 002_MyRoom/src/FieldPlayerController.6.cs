using UnityEngine;


public partial class FieldPlayerController : MonoBehaviour
{
}
