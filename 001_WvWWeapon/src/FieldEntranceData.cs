/*
 * Loads field entrance rows through DataListAbstract.Create, where FindInternal returns a list of
 * entrances for a field number. find walks that list for a matching entrance number, and
 * findMapNoList returns the whole list.
 */
using System.Collections.Generic;
using Torrelix;
/// <summary>
/// フィールド入口関連のデータです
/// </summary>
public class FieldEntranceData : DataListAbstract<int, FieldEntranceElement>
{
    public override bool Create(byte[] bytes)
    {
        return Create(bytes,
            this.ReadKey,
            this.ReadElement,
            this.KeyGet
        );
    }

    private int KeyGet(FieldEntranceElement element)
    {
        return element.field_no;
    }

    private int ReadKey(BinaryStreamReader reader)
    {
        return reader.ReadInt();
    }

    private FieldEntranceElement ReadElement(BinaryStreamReader reader)
    {
        FieldEntranceElement data = new FieldEntranceElement();
        data.field_no = reader.ReadInt();
        // The entrance number is a single byte, so it ranges from 0 to 255 within a field.
        data.field_entrance_no = reader.ReadByte();
        data.position_x = reader.ReadFloat();
        data.position_y = reader.ReadFloat();
        data.position_z = reader.ReadFloat();
        data.angle = reader.ReadFloat();

        return data;
    }

    public FieldEntranceElement find(int in_field_no, byte in_entrance_no)
    {
        List<FieldEntranceElement> e = this.FindInternal(in_field_no);

        // The first entrance whose number matches wins. If none matches, the result is null.
        for (int i = 0; i < e.Count; ++i)
        {
            if (e[i].field_entrance_no == in_entrance_no)
            {
                return e[i];
            }
        }
        return null;
    }

    public List<FieldEntranceElement> findMapNoList(int fieldNo)
    {
        return this.FindInternal(fieldNo);
    }

}
