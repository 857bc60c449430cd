/*
 * Decodes a friend list. A single byte gives the number of entries, and each entry holds a number,
 * name, level, job and friendliness. Optional columns follow: login state, login channel, login
 * time and an autohunt flag. Each column holds one value per entry in list order and is read only
 * while data remains.
 */
using System;

public class FriendInfoResponsePacket : ResponsePacket
{
	public override bool ReadResponse(BinaryInputStream response)
	{
		// The entry count is one byte, so it also sets the length of every optional column below.
		this.infoS = new FriendInfo[(int)response.ReadByte()];
		for (int i = 0; i < this.infoS.Length; i++)
		{
			FriendInfo friendInfo = new FriendInfo();
			friendInfo.inCharaNo = response.ReadInt();
			friendInfo.inCharaName = response.ReadStdString(false);
			friendInfo.inLevel = response.ReadShort();
			friendInfo.inJobNo = response.ReadByte();
			friendInfo.inFriendly = response.ReadByte();
			this.infoS[i] = friendInfo;
		}
		// The login block is read only if bytes remain and the next bool is true; a false flag
		// skips all three login columns.
		if (0 < response.mStream.available() && response.ReadBool())
		{
			for (int j = 0; j < this.infoS.Length; j++)
			{
				FriendInfo friendInfo2 = this.infoS[j];
				friendInfo2.inLogined = response.ReadBool();
				this.infoS[j] = friendInfo2;
			}
			if (0 < response.mStream.available())
			{
				for (int k = 0; k < this.infoS.Length; k++)
				{
					FriendInfo friendInfo3 = this.infoS[k];
					friendInfo3.login_channel = response.ReadByte();
					this.infoS[k] = friendInfo3;
				}
			}
			if (0 < response.mStream.available())
			{
				for (int l = 0; l < this.infoS.Length; l++)
				{
					FriendInfo friendInfo4 = this.infoS[l];
					long value = response.ReadLongLong();
					// A timestamp of zero or below becomes DateTime's default value instead of
					// being converted; for example, 0 or -1 gives default(DateTime).
					friendInfo4.login_date = ((0L >= value) ? default(DateTime) : CommonUtilBase.UnixTimeStampToDateTime(value));
					this.infoS[l] = friendInfo4;
				}
			}
		}
		if (!response.EndOfStream())
		{
			for (int m = 0; m < this.infoS.Length; m++)
			{
				// The end of the stream is checked for each entry, so a short column sets the flag
				// for the leading entries only and leaves the rest at zero.
				if (!response.EndOfStream())
				{
					this.infoS[m].autohunt_flag = (int)response.ReadByte();
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Starts as an empty array, so callers never see null before the first read.
	/// </summary>
	public FriendInfo[] infoS = new FriendInfo[0];
}
