/*
 * Requests a PvP total ranking. Each of the four constructors adds one argument, and each field a
 * constructor omits is sent as 0 or false. So every body has the same four fields: course as a
 * byte, touNo, featureNo and the last-week flag.
 */
using UnityEngine;

public class PvpTotalRankingRequest : RequestPacket
{
	PvpTotalRankingCorse corse = new PvpTotalRankingCorse();
	public int touNo = new int();
    public int featureNo = new int();
	bool is_last_week = new bool();
	
	public PacketType packetType{
		get
		{
			return PacketType.PACKET_TYPE_PVP_TOTAL_RANKING;
		}
	}
	
	public PvpTotalRankingRequest(PvpTotalRankingCorse corse)
	{
		this.corse = corse;
		this.touNo = 0;
		this.featureNo = 0;
		this.is_last_week = false;
	}

	public PvpTotalRankingRequest(PvpTotalRankingCorse corse,int touNoW)
	{
		this.corse = corse;
		this.touNo = touNoW;
		this.featureNo = 0;
		this.is_last_week = false;
	}

    public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNoW, int featureNoW)
    {
        this.corse = corse;
        this.touNo = touNoW;
        this.featureNo = featureNoW;
        this.is_last_week = false;
    }

    public PvpTotalRankingRequest(PvpTotalRankingCorse corse, int touNoW, int featureNoW,bool is_last_week)
    {
        this.corse = corse;
        this.touNo = touNoW;
        this.featureNo = featureNoW;
        this.is_last_week = is_last_week;
    }

	public void WriteRequestBody (BinaryOutputStream request)
	{
		// corse is narrowed to a byte, so only enum values 0 to 255 go out unchanged.
		request.WriteByte((byte)corse);
		request.WriteInt(touNo);
	    request.WriteInt(featureNo);
		request.WriteBool(is_last_week);
	}
	
}
