using UnityEngine;

public partial class NetManager : MonoBehaviour {
}
