/*
 * Forwards button clicks and search submits from a garage drawer panel to the drawer object that
 * the guild garage manager holds. Start caches that drawer, and both handlers depend on it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildGarageDrawerWindow : UiPanelControl
{
    GuildGarageDrawerExec drawer;

    private void Start()
    {
        drawer = GuildGarageManager.m_inst.garageDrawer;
    }

    public override void OnChildClick(GameObject component)
    {
        StartCoroutine(OnClickTask(component));
    }

    /// <summary>
    /// All work finishes before yield break, so each click is handled within the click call itself.
    /// </summary>
    IEnumerator OnClickTask(GameObject component)
    {
        var name = component.name;

        if (name == "CategoryButton")
        {
            drawer.CategoryChange();
        }
        else if(name == "SortButton")
        {
            drawer.SortBar();
        }
        else if (name == "page_up")
        {
            // Page 3 requests page 4 here, and page_down requests page 2.
            drawer.PageUpdate(drawer.numPage + 1);
        }
        else if (name == "page_down")
        {
            drawer.PageUpdate(drawer.numPage - 1);
        }

        yield break;
    }

    /// <summary>
    /// Submits from any other child are ignored.
    /// </summary>
    public override void OnChildSubmit(GameObject component)
    {
        if (component.name == "SearchWordInput")
        {
            drawer.SubmitTask();
        }
    }
}
