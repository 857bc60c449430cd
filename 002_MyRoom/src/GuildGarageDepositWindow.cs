/*
 * Sends button clicks in the guild garage deposit panel to the deposit logic, which Start takes
 * from GuildGarageManager. Each button is identified by its GameObject name, and each matching
 * name runs one action: clear all, change the category and re-sort, or move one page forward or
 * back. Submit events run SubmitTask only for one matching name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildGarageDepositWindow : UiPanelControl
{

    //guild deposit exec
    private GuildGarageDepositExec deposit;

	// Use this for initialization
	void Start () {

        // Clicks use this reference, so they must come after Start.
        deposit = GuildGarageManager.m_inst.garageDeposit;

    }

    //child window click action
    public override void OnChildClick(GameObject component)
    {

        StartCoroutine(this.OnClickTask(component));

    }

    /// <summary>
    /// The coroutine runs all its checks in one step and ends with no waiting.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {

        string compTempStr = component.name;

        if (compTempStr == Module.gxl<string>(1140850798u))
        {

            GuildGarageManager.m_inst.AllDelete();

        }

        if (compTempStr == Module.gxm<string>(1201006557u))
        {
            // The bars are re-sorted after the category changes so the list matches the new
            // category.
            deposit.CategoryChange();
            deposit.SortBar();
        }

        if (compTempStr == Module.gxn<string>(578300170u))
        {
            // Only the current page plus or minus one is passed here; the page range is left to
            // PageUpdate.
            deposit.PageUpdate(deposit.numPage + 1);
        }
        if (compTempStr == Module.gxn<string>(1212536436u))
        {
           deposit.PageUpdate(deposit.numPage - 1);
        }

        yield break;
    }

    //submit
    public override void OnChildSubmit(GameObject component)
    {

        if (component.name == Module.gxl<string>(1201006023u))
        {

            deposit.SubmitTask();

        }

    }

}
