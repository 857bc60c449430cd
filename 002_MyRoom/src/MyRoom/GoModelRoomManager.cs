using UnityEngine;
namespace MyRoom {
  /// <summary>
  /// モデルルームに遷移するクラス
  /// </summary>
  public class GoModelRoomManager : IGoModelRoomManager {
    /// <summary>
    /// フィールド番号
    /// </summary>
    int m_field_no;

    /// <summary>
    /// フィールド番号を取得・設定するプロパティ
    /// </summary>
    /// <value>The field no.</value>
    public int field_no {
      get { return m_field_no; }
      set { m_field_no = value; }
    }

    /// <summary>
    /// モデルルームに遷移する
    /// </summary>
    public void GoModelRoom () {
      // The second argument is always 0 here; only the field number varies.
      CommonApi.MapChange (m_field_no, 0);
    }
  }
}
