//フィールド出入り口エレメントクラスです
public class FieldEntranceElement
{
    //フィールド番号
    public int field_no;
    //番号
    public byte field_entrance_no;
    //座標X
    public float position_x;
    //座標Y
    public float position_y;
    //座標Z
    public float position_z;
    //角度
    public float angle;

    /// <summary>
    /// Every field starts at zero until FieldEntranceData.ReadElement fills it.
    /// </summary>
    public FieldEntranceElement()
    {
    }
}
