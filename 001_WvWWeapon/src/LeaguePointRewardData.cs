/*
 * Loads point-threshold rewards, each tagged with a league mode byte, and filters them by that
 * mode. A record is a reward id, the mode byte, the needed points, an item id and an item count,
 * plus gp from table version 1 on.
 */
using System.Collections.Generic;


public class LeaguePointRewardData : MasterData<LeaguePointRewardElement>
{
	protected override void Create (FileDataInputStream dis, short version, int element_count)
	{
		LeaguePointRewardElement[] elements = this.elements = new LeaguePointRewardElement[element_count];

		for (int i = 0; i < element_count; ++i) {
			dis.seekElementAt (i);

			LeaguePointRewardElement ele = elements [i] = new LeaguePointRewardElement ();

            ele.reward_id		= dis.readInt ();
            ele.mode = dis.readByte();
			ele.need_point		= dis.readInt ();
			ele.item_id			= dis.readInt ();
			ele.item_num		= dis.readInt ();

			// Version 0 tables lack this column, so gain_gp keeps the constructor's 0.
			if(version >= 1){
				ele.gain_gp		= dis.readInt ();
			}
		}
	}

    /// <summary>
    /// Returns the matching records in file order as a new array, which is empty when none match.
    /// </summary>
    public LeaguePointRewardElement[] findArray(byte mode)
    {
        LeaguePointRewardElement[] array = this.elements;
        List<LeaguePointRewardElement> res = new List<LeaguePointRewardElement>();
        for (int i = 0, max = array.Length; i < max; ++i)
        {
            if (array[i].mode == mode)
            {
                res.Add(array[i]);
            }
        }
        return res.ToArray();
    }
}

public class LeaguePointRewardElement
{
	public enum LEAGUE_MODE : byte
	{
		INVALID,
		PVP,
		GVG,
	}

    public int reward_id;
	public byte mode;
    public int need_point;
	public int item_id;
	public int item_num;
	public int gain_gp;

	public LeaguePointRewardElement()
	{
		reward_id = 0;
		mode = 0;
		need_point = 0;
		item_id = 0;
		item_num = 0;
		gain_gp = 0;
	}

    /// <summary>
    /// Mode 1 is PVP and mode 2 is GVG; mode 0 or any other byte makes both flags false.
    /// </summary>
    public bool isPvReward { get { return mode == (byte)LEAGUE_MODE.PVP; } }
    public bool isGvReward { get { return mode == (byte)LEAGUE_MODE.GVG; } }

	public override string ToString()
	{
        // The mode prints through LEAGUE_MODE, so 2 shows as GVG.
        return string.Format("reward_id:{0} mode:{1} need_point:{2} item_id:{3} item_num:{4} gain_gp:{5}\n",
            reward_id, (LEAGUE_MODE)mode, need_point, item_id, item_num, gain_gp);
	}
}
