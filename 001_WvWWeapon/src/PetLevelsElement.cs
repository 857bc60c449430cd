/// <summary>
/// One level row of a pet level table, with total_exp and point values; every field starts at 0.
/// </summary>
public class PetLevelsElement
{
    public int table_no;

    public short level;

    public int total_exp;

    public int point;

    public PetLevelsElement()
    {
        table_no = 0;
        level = 0;
        total_exp = 0;
        point = 0;
    }
}
