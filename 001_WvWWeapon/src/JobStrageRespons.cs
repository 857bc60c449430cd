/// <summary>
/// Parses a count-prefixed list of job records: a one-byte job number, a 32-bit experience value
/// and a 32-bit skill item number. Then, only if bytes remain, it reads one completion flag for
/// each record, in the same order.
/// </summary>
public class JobStrageRespons : ResponsePacket
{
    // 職業パラメータ
    public struct JobStrageInfo
    {
        public int job_no;						// 職業
        public int job_exp;						// 職業経験値
        public int master_skillitem_no;			// 極意習得スキルNO
        public bool is_skill_complete;          // 最大まで上げたか
    }

    public JobStrageInfo[]	infoS;

    public JobStrageRespons()
    {
        infoS = new JobStrageInfo[0];
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        infoS = new JobStrageInfo[response.ReadShortAsInt()];

        for (int i = 0; i < infoS.Length; i++)
        {
            infoS[i].job_no		 			= response.ReadByteAsInt();
            infoS[i].job_exp	 			= response.ReadInt();
            infoS[i].master_skillitem_no 	= response.ReadInt();
        }

        if( !response.EndOfStream() )
        {
            for (int i = 0; i < infoS.Length; i++)
            {
                // When the reply has no flags, is_skill_complete stays false for every record.
                infoS[i].is_skill_complete = response.ReadBool();
            }
        }

        return true;
    }

}
