/*
 * Keeps the player's camera aimed at another FieldPlayerController that the player's attacks hit.
 * Start hooks onHitEvent into the player's attack collision manager and OnDestroy unhooks it. Hits
 * pick a target through SetTarget, and each LateUpdate either releases the target's name label and
 * clears it or calls setSkillMode toward it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetCameraWork : MonoBehaviour
{
    [HideInInspector]
    public  FieldPlayerController   target;
    public  float   keepTimeLimit       = 10.0f;   // aim along this many seconds.
    public  float   keepDistanceLimit   = 10.0f;   // aim works only while the player is near target.
    private PlayerController player;
    private float   restTime;
    public float    dragCancelThreashold    = 0.01f;
    private float   dragDist;

    public  bool    isEnabled               = true;

    public  GameObject  targetObject
    {
        get{
            return (target != null) ? target.gameObject : null;
        }
    }
    // Use this for initialization
    void Start()
    {
        player  = CommonUtilBase.FindUnityComponent<PlayerController>();
        player.attackCollisionManager.onHitEvent += onHitEvent;
    }

    void OnDestroy()
    {
        if (player != null) {
            player.attackCollisionManager.onHitEvent -= onHitEvent;
        }
    }

    void LateUpdate()
    {
        Vector2 analog;
        if (isEnabled)
        {
            analog = TouchButtonManager.GetAnalogData(1);
        }
        else
        {
            return;
        }

        // Sums the magnitude of analog input 1 over the enabled frames since the last SetTarget or
        // TargetInit. Any total above dragCancelThreashold (0.01 by default) cancels the target
        // below. A NaN total becomes 5, which also cancels under the default threshold.
        dragDist += Mathf.Sqrt(analog.x * analog.x + analog.y * analog.y);
        if (float.IsNaN(dragDist)) {
            dragDist = 5.0f;
        }

        // Unity's bool test is also false for a destroyed object, so the field is reset to a real
        // null.
        if (!target) {
            target = null;
            return;
        }

        if ((target.IsDead) ||
            (Vector3.Distance(target.transform.position, player.transform.position) >= keepDistanceLimit))
        {
            target.ReleaseTargetNameLabelMode();
            target  = null;
            return;
        }

        if (target.IsBlackList) {
            target.ReleaseTargetNameLabelMode();
            target  = null;
            return;
        }

        // restTime counts down only while positive. With the default 10 s limit, the target is
        // released about 10 s after the last SetTarget.
        if (restTime > 0.0f) {
            restTime -= Time.deltaTime;
            if (restTime <= 0.0f) {
                target.ReleaseTargetNameLabelMode();
                target  = null;
                return;
            }
        }

        if ((dragDist > dragCancelThreashold) ||
            (player.IsDead) ||
            (target.isHiding))
        {
            target.ReleaseTargetNameLabelMode();
            target  = null;
            return;
        }

        player.playerCamera.setSkillMode(target.transform.position, player.transform.position, 10.0f);
    }

    void onHitEvent(FieldPlayerController pl) {
        if (pl == player) {
            return;
        }

        // While a target is held, only hits on that same target reach SetTarget, which restarts
        // its countdown. Hits on others are ignored.
        if (target != null && pl != target) {
            return;
        }

        if (!isEnabled) {
            return;
        }

        if (pl.IsBlackList) {
            return;
        }

        SetTarget(pl);
    }

    public void SetTarget(FieldPlayerController pl) {
        target  = pl;
        target.SetTargetNameLabelMode();
        restTime    = keepTimeLimit;
        dragDist    = 0.0f;
    }

    public void TargetInit() {
        if (target != null) {
            target.ReleaseTargetNameLabelMode();
            restTime    = 0.0f;
            target      = null;
            dragDist    = 0.0f;
        }
    }
}
