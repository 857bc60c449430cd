/*
 * Keeps the background's apparent size steady as the camera moves by scaling it against the
 * camera-to-target distance recorded in Awake.
 */
using UnityEngine;

public class JobBackgroundScaler : MonoBehaviour
{
    [SerializeField] private Transform _cameraTra;
    [SerializeField] private Transform _targetTra;
    [SerializeField] private Transform _backgroundTra;
    private Transform cameraTra => _cameraTra;
    private Transform targetTra => _targetTra;
    private Transform backgroundTra => _backgroundTra;

    private float defaultDistance { get; set; }
    private Vector3 defaultScale { get; set; }

    private void Awake()
    {
        defaultDistance = Vector3.Distance(cameraTra.position, targetTra.position);
        defaultScale = backgroundTra.localScale;
    }

    private void LateUpdate()
    {
        var nowDistance = Vector3.Distance(cameraTra.position, targetTra.position);
        // If the distance was 10 at Awake and is now 5, the ratio is 2 and the scale doubles;
        // running in LateUpdate uses this frame's final positions.
        backgroundTra.localScale = defaultScale * (defaultDistance / nowDistance);
    }
}
