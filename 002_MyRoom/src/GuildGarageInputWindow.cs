/*
 * Routes button events from a guild garage input panel to GuildGarageManager.m_inst.garageInput.
 * Clicks confirm, step the number once or move the window, and submitting "Input" runs CountCheck.
 * Holding Left or Right makes FixedUpdate repeat NumberChange at an interval that shortens while
 * held.
 */
using UnityEngine;
using System.Collections;

public class GuildGarageInputWindow : UiPanelControl
{
    float countTime;
    float speadUpTime;
    /// <summary>
    /// Seconds between repeated steps while held. It starts at 0.25 and drops by 0.003 after each
    /// step, so repeats come after 0.25, then 0.247, then 0.244 seconds.
    /// </summary>
    float timeMax = 0.25f;
    bool pressFlag;
    bool upDownFlag;

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    IEnumerator OnClickTask(GameObject component)
    {
        if (component.name == "btnOk")
            yield return GuildGarageManager.m_inst.garageInput.OkExec();
        else if (component.name == "btnLeft")
        {
            // A click ends any hold, so this single step is not followed by repeats.
            pressFlag = false;
            GuildGarageManager.m_inst.garageInput.NumberChange(false);
        }
        else if (component.name == "btnRight")
        {
            pressFlag = false;
            GuildGarageManager.m_inst.garageInput.NumberChange(true);
        }
        else if (component.name == "btnMove")
            GuildGarageManager.m_inst.GarageWindowMove();
    }

    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "Input")
        {
            GuildGarageManager.m_inst.garageInput.CountCheck();
        }
    }

    void FixedUpdate()
    {
        if (!pressFlag)
        {
            // Counters reset after release so the next hold starts again at the 0.25 second pace.
            if (countTime != 0)
            {
                countTime = 0;
                speadUpTime = 0;
                timeMax = 0.25f;
            }
            return;
        }
        CountPress(upDownFlag);
    }

    //直接フラグをいじらせないように
    public override void OnChildPress(GameObject component, bool isPressed)
    {
        OnPressTask( component, isPressed);
    }

    void OnPressTask(GameObject component, bool isPressed)
    {
        // Release stops repeating for any button, but only Left and Right start it.
        if( !isPressed )
        {
            pressFlag = false;
            return;
        }

        string objName = component.name;
        if (objName == "btnRight")
        {
            pressFlag = isPressed;
            upDownFlag = true;
        }
        else if (objName == "btnLeft")
        {
            pressFlag = isPressed;
            upDownFlag = false;
        }
    }

    void CountPress(bool in_UpDownFlag)
    {
        // Called from FixedUpdate, so Time.deltaTime is the fixed step length.
        countTime += Time.deltaTime;
        speadUpTime += Time.deltaTime;

        if (countTime >= timeMax)
        {
            GuildGarageManager.m_inst.garageInput.NumberChange(in_UpDownFlag);
            countTime = 0;
            timeMax -= 0.003f;
        }
    }
}
