/*
 * Builds a debug button panel by reflection. Start names the prefab's numbered "BtnN" children
 * after this type's own non-public instance methods, minus a skip list, and hides the unused
 * shadow slots. A click reaches OnChildClick with the button, whose name is looked up as a method
 * and invoked, as a coroutine when it returns IEnumerator. The commands gather a confirmation or
 * text through dialogs, then send debug commands, chat or packets. The panel removes itself on a
 * middle-mouse release or after the "ClosingCommand" button.
 */
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class SimpleDebugControl : UiPanelControl
{
    private void Start()
    {
        // Names excluded from buttons. Matching is exact and case-sensitive, so a method gets a
        // button unless its name appears here verbatim.
        string[] array = new string[]
        {
            "ExecBattleBegin",
            "ExecBattleEnd",
            "ExecBoostUE",
            "btn_summon_ghost",
            "ExecMigrationStart",
            "Force_Crash",
            "Start",
            "Update"
        };
        // Next free button index, shared by both loops so the shadow loop starts right after the
        // last filled button.
        int slotNo = 0;
        Type type = base.GetType();
        // Every instance non-public method declared on this type that is not skipped passes the
        // filter, so each needs a "BtnN" child. Find returns null past the last one and .gameObject then throws.
        MethodInfo[] methods = type.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
        MethodInfo[] array2 = methods;
        for (int i = 0; i < array2.Length; i++)
        {
            MethodInfo methodInfo = array2[i];
            // Static methods are already excluded by the binding flags, so only instance commands
            // reach this check. Button order follows the order GetMethods returns.
            if (Array.IndexOf<string>(array, methodInfo.Name) < 0)
            {
                GameObject buttonObj = base.gameObject.transform.Find("Btn" + slotNo).gameObject;
                slotNo++;
                // Renaming the button is what lets OnChildClick map a click back to this method.
                buttonObj.name = methodInfo.Name;
                buttonObj.GetComponentInChildren<UILabel>().text = methodInfo.Name;
            }
        }
        // Hides the shadow of every unused slot from slotNo up to 9, so the prefab is expected to
        // have "Shadow0" through "Shadow9".
        while (slotNo < 10)
        {
            GameObject shadowObj = base.gameObject.transform.Find("Shadow" + slotNo).gameObject;
            CommonUtilBase.SetActiveRecursively(shadowObj, false);
            slotNo++;
        }
    }

    private void Update()
    {
        // Mouse button 2 is the middle button, and releasing it closes the panel.
        if (Input.GetMouseButtonUp(2))
        {
            UnityEngine.Object.DestroyImmediate(base.gameObject, true);
        }
    }

    public override void OnChildClick(GameObject component)
    {
        bool closeAfter = false;
        string buttonName = component.name;
        if (buttonName != null && buttonName == "ClosingCommand")
        {
            closeAfter = true;
        }
        // The lookup omits DeclaredOnly, so a matching non-public instance method inherited from a
        // base class would also be found.
        MethodInfo method = base.GetType().GetMethod(component.name, BindingFlags.Instance | BindingFlags.NonPublic);
        if (method.ReturnType == typeof(IEnumerator))
        {
            IEnumerator enumerator = (IEnumerator)method.Invoke(this, new object[0]);
            // Invoking a coroutine method only builds the enumerator. Its body runs once the
            // enumerator is started here.
            CommonUtilBase.StartCoroutine(enumerator);
        }
        else
        {
            method.Invoke(this, new object[0]);
        }
        // Closing happens after the invoke, so the command has already run or started before the
        // panel is destroyed.
        if (closeAfter)
        {
            UnityEngine.Object.DestroyImmediate(base.gameObject, true);
        }
    }

    protected void summonghost()
    {
        // Creates the confirmation callback once and reuses it on later clicks through the static
        // field.
        if (SimpleDebugControl.summonGhostCallback == null)
        {
            SimpleDebugControl.summonGhostCallback = new Action<bool>(SimpleDebugControl._ExecShoutAsGameMaster);
        }
        CommonApiBase.YesNoDialogStart(SimpleDebugControl.summonGhostCallback, string.Empty, "お化け呼んじゃう？");
    }

    private static void _ExecShoutAsGameMaster(bool obj)
    {
        if (obj)
        {
            GameCommandApi.RequestDebugCommand("ExecShoutAsGameMaster", new object[0]);
        }
    }

    protected void force_crash()
    {
        if (SimpleDebugControl.forceCrashCallback == null)
        {
            SimpleDebugControl.forceCrashCallback = new Action<bool>(SimpleDebugControl._force_crash);
        }
        CommonApiBase.YesNoDialogStart(SimpleDebugControl.forceCrashCallback, string.Empty, "ホントみせるの");
    }

    private static void _force_crash(bool obj)
    {
        if (obj)
        {
            Shader shader = (Shader)Resources.Load("Materials_Resources/CharaComposite/CharacterAlphaFalloffUnlit_MA");
            Material material = new Material(shader);
            float @float = material.GetFloat(null);
        }
    }

    protected IEnumerator ShoutAsGameMaster()
    {
        string message = null;
        // Waits for the input dialog to close. message stays null unless the callback supplies a
        // value, and a null message sends nothing.
        yield return CommonApiBase.InputTextStart(delegate(string input)
        {
            message = input;
        }, "Shout", string.Empty);
        if (message != null)
        {
            CommonApiBase.YesNoDialogStart(delegate(bool ok)
            {
                if (ok)
                {
                    // Sent only after the second dialog shows the entered text and is answered
                    // yes.
                    NetManager.inst.SendPacket(new ChatRequestPacket("GM", message, 5), true);
                }
            }, "Shout?", message);
        }
    }

    protected IEnumerator SayWvWFixed()
    {
        string message = null;
        yield return CommonApiBase.InputTextStart(delegate(string input)
        {
            message = input;
        }, "WvW fixed message", "message");
        if (message != null)
        {
            // Unlike the shout, this sends without a confirmation step.
            CommonApi.ChatSay(ChatType.WVWFIXED, message);
        }
    }

    protected void GetMobBookList()
    {
        // Runs on this component's own coroutine, which Unity stops if the panel's GameObject is
        // destroyed.
        base.StartCoroutine(CommonApi.MobBookListGetAll(delegate(ServerApiResult result, MobBookListGetResponse.MobInfo[] resultList)
        {
            for (int i = 0; i < resultList.Length; i++)
            {
            }
        }));
    }

    private static Action<bool> summonGhostCallback;

    private static Action<bool> forceCrashCallback;
}
