/*
 * Draws an on-screen debug panel for a bank service and turns button presses into bank requests
 * whose replies are posted to chat. OnGUI_Draw must be called from an IMGUI pass with layout sizes
 * supplied by the caller. Each frame it reads and changes the state and money fields, which pick
 * the mode (status query, deposit or withdraw) and the amount to send. Deposit and withdraw
 * coroutines yield their request and then a status query, and every reply is written as an
 * ANNOUNCE message from "Test".
 */
using System.Collections;
using UnityEngine;

public class BankDebug : MonoBehaviour
{
  private int state = 0; // 0: Start으로 Bank 서버 접속, 1: Deposit, 2: Withdraw
  private int money = 0; // 예금,출금 금액
  /// <summary>
  /// Number of modes, used as the wrap-around bound when cycling state.
  /// </summary>
  private int stateMax = 3;

  public void OnGUI_Draw(float cx, float bw, float bm, float bh, float wy)  // GUI에 표시
  {
    int count = 4;
    // The left edge centres a row of count buttons and count-1 gaps on cx. For example, with
    // bw=100 and bm=10 the row is 430 wide and starts at cx-215. The area itself is bw*6 wide and
    // bh*12 tall.
    Rect rect = new Rect(cx - (bw * count + (count - 1) * bm) / 2f, wy, bw * 6f, bh * 12f);  
    GUILayout.BeginArea(rect);

    GUILayout.BeginHorizontal();
    if (GUILayout.Button("<", GUILayout.Width(bw), GUILayout.Height(bh)))
    {
      // Going below the first mode wraps to the last one, index 2.
      state--;
      if (state < 0)
        state = stateMax - 1;
    }
    // Acts as a label showing a one-based position such as [1/3]. Its click result is discarded.
    GUILayout.Button(string.Format("Bank 서버 접속[{0}/{1}]", state + 1, stateMax), GUILayout.Width(bw), GUILayout.Height(bh));
    if (GUILayout.Button(">", GUILayout.Width(bw), GUILayout.Height(bh)))  // 버튼 하나, 누르면 오른쪽으로
    {
      // Going past the last mode wraps back to 0.
      state++;
      if (state >= stateMax)
        state = 0;
    }
    GUILayout.EndHorizontal();

    if (state == 0)
    {
      GUILayout.BeginHorizontal();
      if (GUILayout.Button(string.Format("Start[{0}]", money), GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());
      }
      if (GUILayout.Button(string.Format("Sys Say", money), GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        // Posts a system chat line and then asks for the balance again.
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("[Host] 안녕~~"));
        CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());
      }
      if (GUILayout.Button(string.Format("Local Say", money), GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        CommonApi.ChatSay(ChatType.SYSTEM, string.Format("[Local] 안녕~~"));
        CommonUtilBase.StartCoroutine(Test_BankGetStatusStart());
      }
      GUILayout.EndHorizontal();
    }
    else
    {
      if (state == 1)
      {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(string.Format("Deposit[{0}]", money), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
          // Passes the amount value at click time, so later edits do not change a request already
          // started.
          CommonUtilBase.StartCoroutine(Test_BankDeposit(money));
        }
        GUILayout.Button("입력", GUILayout.Width(bw), GUILayout.Height(bh));
        // TextField returns the edited text every frame. Text that fails to parse leaves money as
        // it was.
        string value1 = GUILayout.TextField(money.ToString(), GUILayout.Width(bw), GUILayout.Height(bh));
        int parsed1;
        if (int.TryParse(value1, out parsed1))
          money = parsed1;
        // Keeps typed values between 0 and 1,000,000,000, so negative input becomes 0.
        money = Mathf.Clamp(money, 0, 1000000000);
        GUILayout.EndHorizontal();
      }
      else if (state == 2)
      {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button(string.Format("Withdraw[{0}]", money), GUILayout.Width(bw), GUILayout.Height(bh)))
        {
          CommonUtilBase.StartCoroutine(Test_BankWithdraw(money));
        }
        GUILayout.Button("입력", GUILayout.Width(bw), GUILayout.Height(bh));
        string value2 = GUILayout.TextField(money.ToString(), GUILayout.Width(bw), GUILayout.Height(bh));
        int parsed2;
        if (int.TryParse(value2, out parsed2))
          money = parsed2;
        money = Mathf.Clamp(money, 0, 1000000000);
        GUILayout.EndHorizontal();
      }

      // These adjustment rows are shared by the deposit and withdraw modes, so both modes edit the
      // same amount.
      GUILayout.BeginHorizontal();
      if (GUILayout.Button("Add +1", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money + 1, 0, 1000000000);
      }
      if (GUILayout.Button("Dec -1", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money - 1, 0, 1000000000);
      }
      if (GUILayout.Button("Add +10", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money + 10, 0, 1000000000);
      }
      if (GUILayout.Button("Dec -10", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money - 10, 0, 1000000000);
      }
      GUILayout.EndHorizontal();

      GUILayout.BeginHorizontal();
      // RepeatButton reports true on every frame while held, so the amount keeps stepping for as
      // long as it is pressed.
      if (GUILayout.RepeatButton("Add +100", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money + 100, 0, 1000000000);
      }
      if (GUILayout.RepeatButton("Dec -100", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money - 100, 0, 1000000000);
      }
      if (GUILayout.RepeatButton("Add +10000", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money + 10000, 0, 1000000000);
      }
      if (GUILayout.RepeatButton("Dec -10000", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = Mathf.Clamp(money - 10000, 0, 1000000000);
      }
      GUILayout.EndHorizontal();

      GUILayout.BeginHorizontal();
      if (GUILayout.RepeatButton("Min 0", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = 0;
      }
      // Sets the amount to 999,999,999, which is just under the clamp ceiling.
      if (GUILayout.RepeatButton("Max 999999999", GUILayout.Width(bw), GUILayout.Height(bh)))
      {
        money = 999999999;
      }
      GUILayout.EndHorizontal();
    }
    GUILayout.EndArea();
  }

  /// <summary>
  /// The money parameter shadows the field. The status query runs only after the deposit step
  /// yields back.
  /// </summary>
  IEnumerator Test_BankDeposit(int money)
  {
    yield return Test_BankDepositStart(money);
    yield return Test_BankGetStatusStart();
  }
    
  IEnumerator Test_BankWithdraw(int money)
  {
    yield return Test_BankWithdrawStart(money);
    yield return Test_BankGetStatusStart();

  }

  IEnumerator Test_BankDepositStart(int money)
  {
   // The callback reports only response.result and does not check it.
   yield return CommonApi.BankDepositStart(response =>     // 응답
    {
      string text = string.Format("입금 결과{0}", response.result);
      Chat.AddMessage("Test", text, ChatType.ANNOUNCE);
    },
       money
    );
  }

  IEnumerator Test_BankWithdrawStart(int money)
  {
    yield return CommonApi.BankWithdrawStart(response =>     // 응답
    {
      string text = string.Format("출금 결과{0}", response.result);
      Chat.AddMessage("Test", text, ChatType.ANNOUNCE);

    },
      money
    );
  }

  IEnumerator Test_BankGetStatusStart()
  {
    // Reports the balance from response.money to chat.
    yield return CommonApi.BankGetStatusStart(response =>     // 응답
      {
        string text = string.Format("잔고 결과{0}", response.money);
        Chat.AddMessage("Test", text, ChatType.ANNOUNCE);
      }
    );
  }

}
