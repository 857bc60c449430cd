/*
 * Requests the character status packet, stores its money value for possession_money, and then
 * calls dst. The setter changes only the cached amount without sending anything, and the next
 * UpdateStart overwrites it.
 */
using System;
using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// 所持金の情報を取得するクラス
  /// </summary>
  public class PossessionMoneyAcquisition : IPossessionMoneyAcquisition {
    int m_possession_money = 0;
    /// <summary>
    /// 所持金を取得・設定するプロパティ
    /// </summary>
    /// <value>The possession money.</value>
    public int possession_money {
      get { return m_possession_money; }
      set { m_possession_money = value; }
    }

    /// <summary>
    /// 所持金の取得を開始する
    /// </summary>
    /// <param name="dst">所持金の取得が終了した際に呼ばれるコールバックメソッド</param>
    public UnityEngine.Coroutine UpdateStart (System.Action dst) {
      ConnectCounter.GetInstance ().PlusCount();
      return NetManager.inst.ExchangePacket<ChrStatResponsePacket> (
        (ChrStatResponsePacket response) => {
          // This balances the PlusCount made before the request.
          ConnectCounter.GetInstance ().MinusCount();
          // The cached amount is replaced by whatever the reply holds.
          m_possession_money = response.inHaveMoney;
          dst ();
        }, new ChrStatRequestPacket ()
      );
    }
  }
}
