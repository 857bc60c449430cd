using UnityEngine;

public class BackGroundVisionLoader : MonoBehaviour
{
    /// <summary>
    /// Name of the background vision loader's object; UIManager.AllUIDelete keeps an object of this name.
    /// </summary>
    public const string PrefabName = "BackGroundVisionLoader";
}
