using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives RenderSettings fog and ambient light toward each preset in renderSetting in turn,
/// snapping to a preset when its changeTime has elapsed.
/// </summary>
public class SceneRenderChangeSettings : MonoBehaviour
{
    [System.Serializable]
    public class ChangeRenderSettings
    {
        public Color fogColor;          //변경 될 안개 색상
        public float fogStartDistance;  //변경될 모두 안개가 적용되는 거리
        public float fogEndDistance;    //변경될 안개가 적용 거리
        public Color ambientLight;      //주변 광원 색상
        public float changeTime;        //변경되는 시간
    }

    public bool isLoop = false;                            //변경된 랜더링 이후 반복할지
    public ChangeRenderSettings secondsChangeVar;          //초당 랜더링 변경량
    public float cntTimer = 0;                             //카운터 시간
    public int nowSelect = 0;                              // 현재 선택중인 랜더링 세팅
    public List<ChangeRenderSettings> renderSetting;       // 변경 될 랜더링 세팅

    private void Awake()
    {
        nowSelect = 0;  //시작할 인덱스 번호
    }

    void Start()
    {
        // Per-second rate from the current scene values to preset 0; e.g. fog end 100 to 300 over
        // changeTime 4 gives 50 per second. Needs at least one preset and a nonzero changeTime.
        secondsChangeVar = new ChangeRenderSettings();
        //처음 랜더링 설정. 
        secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / renderSetting[nowSelect].changeTime;
        secondsChangeVar.changeTime = renderSetting[nowSelect].changeTime;

        cntTimer = 0.0f;
    }

    private void FixedUpdate()
    {
        if (renderSetting.Count <= nowSelect)  // 카운트 하는 timer의 listcount
            return;

        // Uses deltaTime inside FixedUpdate, which there equals the fixed timestep.
        cntTimer += Time.deltaTime;

        if (secondsChangeVar.changeTime <= cntTimer)
        {
            //count timer로 가져온 이통이 다음 이통의 시간보다 커지면 랜더링 변환.
            SetRenderSetting(renderSetting[nowSelect]);
            nowSelect++;
            if (renderSetting.Count <= nowSelect)
            {
                // Without looping nowSelect stays at Count, so the guard above stops all further
                // updates.
                if (!isLoop)
                    return;
                nowSelect = 0;
            }

            //다음 이동 랜더링 세팅
            secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / renderSetting[nowSelect].changeTime;
            secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / renderSetting[nowSelect].changeTime;
            secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / renderSetting[nowSelect].changeTime;
            secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / renderSetting[nowSelect].changeTime;
            secondsChangeVar.changeTime = renderSetting[nowSelect].changeTime;

            cntTimer = 0;
        }

        // Runs on the same step as a snap, so the new segment already advances by one step here.
        AddRenderSetting(secondsChangeVar);
    }

    //변경될 세팅값으로 랜더링 세팅
    void SetRenderSetting(ChangeRenderSettings setting)
    {
        RenderSettings.fogColor = setting.fogColor;
        RenderSettings.fogStartDistance = setting.fogStartDistance;
        RenderSettings.fogEndDistance = setting.fogEndDistance;
        RenderSettings.ambientLight = setting.ambientLight;
    }

    //초당 변경률로 원하는 값까지 랜더링
    void AddRenderSetting(ChangeRenderSettings setting)
    {
        RenderSettings.fogColor = RenderSettings.fogColor + setting.fogColor * Time.deltaTime;
        RenderSettings.fogStartDistance = RenderSettings.fogStartDistance + setting.fogStartDistance * Time.deltaTime;
        RenderSettings.fogEndDistance = RenderSettings.fogEndDistance + setting.fogEndDistance * Time.deltaTime;
        RenderSettings.ambientLight = RenderSettings.ambientLight + setting.ambientLight * Time.deltaTime;
    }

    /// 설정한 시간에 맞게 랜더링 세팅 함수. 맨 처음 호출 후 그 후에는 호출 하지 않음.
    public void SetChangeRenderSettings(float totalTime)
    {
        // Walks presets adding their changeTime until the running sum reaches totalTime, applying
        // each preset whose time has passed, so the selected one is faded to from the one before;
        // a totalTime past the sum leaves the last preset selected and applied.
        float remainingSettingTime; int i = 0;  //남아 있는 세팅값 
        float nowSettingTime = 0;               //현재 세팅값 시간

        while (true)
        {
            if (i >= renderSetting.Count)
                break;

            nowSelect = i;

            nowSettingTime += renderSetting[i].changeTime;  //남아 있는 세팅 시간을 구하는
            if (totalTime <= nowSettingTime)
                break;

            SetRenderSetting(renderSetting[nowSelect]);     //랜더링 세팅값
            i++;
        }
        
        // Time left in the segment containing totalTime; e.g. times 2,3,5 with totalTime 4 give
        // sum 5 and 1 second left. Zero when totalTime lands exactly on a boundary.
        remainingSettingTime = nowSettingTime - totalTime;  //초당 랜더링 세팅을 위한 남아 있는 세팅 시간

        //남아 있는 시간만큼 랜더링 초당 변경량.
        secondsChangeVar.fogColor = (renderSetting[nowSelect].fogColor - RenderSettings.fogColor) / remainingSettingTime;
        secondsChangeVar.fogStartDistance = (renderSetting[nowSelect].fogStartDistance - RenderSettings.fogStartDistance) / remainingSettingTime;
        secondsChangeVar.fogEndDistance = (renderSetting[nowSelect].fogEndDistance - RenderSettings.fogEndDistance) / remainingSettingTime;
        secondsChangeVar.ambientLight = (renderSetting[nowSelect].ambientLight - RenderSettings.ambientLight) / remainingSettingTime;
        secondsChangeVar.changeTime = remainingSettingTime;

        // Restarts the counter so FixedUpdate measures the shortened remaining time.
        cntTimer = 0.0f;
    }

}
