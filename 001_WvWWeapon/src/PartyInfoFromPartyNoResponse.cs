/*
 * Reads a result code. Only when it equals GAMEAPIRESULT_OK does it go on to read a 32-bit member
 * count, then each member's number, name, 64-bit experience and job, then an optional pass of
 * levels. These fields are gathered into parallel lists and joined into MemberInfo values.
 * GetPartyMemberInfo turns one of those into a PartyMemberInfo. On any other result, MemberInfos
 * stays null on a fresh instance.
 */
using System.Collections.Generic;

public class PartyInfoFromPartyNoResponse : ResponsePacket
{
    // 結果
    private ServerApiResult result;
    public ServerApiResult Result
    {
        get { return result; }
    }

    // メンバー情報
    public struct MemberInfo
    {
        private int character_no;
        private string name;
        private long exp;
        private int job_no;
        private int level;

        public MemberInfo(int character_no, string name, long exp, int job_no, int level)
        {
            this.character_no = character_no;
            this.name = name;
            this.exp = exp;
            this.job_no = job_no;
            this.level = level;
        }
        public int CharacterNo
        {
            get { return character_no; }
        }
        public string Name
        {
            get { return name; }
        }
        public long Exp
        {
            get { return exp; }
        }
        public int JobNo
        {
            get { return job_no; }
        }
        private int Level
        {
            get { return level; }
        }

        /// <summary>
        /// Copies the number, name, job and level. Experience is not carried over.
        /// </summary>
        public PartyMemberInfo GetPartyMemberInfo()
        {
            PartyMemberInfo memberInfo = new PartyMemberInfo();

            memberInfo.playerNo = CharacterNo;
            memberInfo.name     = Name;
            memberInfo.jobNo    = JobNo;
            memberInfo.lv       = Level;

            return memberInfo;
        }
    }

    // メンバー情報
    private List<MemberInfo> member_infos;
    public List<MemberInfo> MemberInfos
    {
        get { return member_infos; }
    }

    public PartyInfoFromPartyNoResponse()
    {
    }

    // レスポンス読み込み
    public override bool ReadResponse(BinaryInputStream response)
    {
        result = (ServerApiResult)response.ReadInt();

        // 取得成功
        if (result == ServerApiResult.GAMEAPIRESULT_OK)
        {
            member_infos = new System.Collections.Generic.List<MemberInfo>();

            // A count of zero or below skips every loop and leaves MemberInfos empty.
            int member_num = response.ReadInt();

            List<int> character_nos = new List<int>();
            List<string> names = new List<string>();
            List<long> exps = new List<long>();
            List<int> job_nos = new List<int>();
            List<int> levels = new List<int>();

            for (int i = 0; i < member_num; i++)
            {
                character_nos.Add(response.ReadInt());
                names.Add(response.ReadStdString());
                exps.Add(response.ReadLongLong());
                job_nos.Add(response.ReadInt());
            }
            // Levels arrive as a separate trailing pass in member order.
            if (response.EndOfStream() == false)
            {
                for (int i = 0; i < member_num; i++)
                {
                    levels.Add(response.ReadInt());
                }
            }

            for (int i = 0; i < member_num; i++)
            {
                // The loop stops at the shortest list. If the level pass is missing, levels is
                // empty and no member is added: 3 members without levels give an empty
                // MemberInfos.
                if (character_nos.Count <= i || names.Count <= i || exps.Count <= i || job_nos.Count <= i || levels.Count <= i) { break; }
                member_infos.Add(new MemberInfo(character_nos[i], names[i], exps[i], job_nos[i], levels[i]));
            }
        }

        return true;
    }

}
