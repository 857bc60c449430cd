/*
 * Tests the packet layer by putting hand-built big-endian bytes through the readers and checking
 * the writers' output byte by byte. Wire builds reply bodies; Body captures what a request writes
 * as its body. The framing test relies on one GameConnection's sequence numbers going up across
 * calls. Each reply test reads a short input first, then the same Wire extended with later blocks,
 * to check that the trailing blocks are optional.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Xunit;

public class PacketTests
{
	// Builds a reply body by hand in network order, so the readers are checked against the wire
	// format rather than against the project's own writer.
	private class Wire
	{
		private List<byte> bytes = new List<byte>();

		public Wire Byte(int v) { bytes.Add((byte)v); return this; }
		/// <summary>
		/// High byte first; Byte keeps only the low 8 bits, so Short(40000) gives 0x9C, 0x40.
		/// </summary>
		public Wire Short(int v) { return Byte(v >> 8).Byte(v); }
		public Wire Int(int v) { return Short(v >> 16).Short(v); }
		public Wire Long(long v) { return Int((int)(v >> 32)).Int((int)v); }
		/// <summary>
		/// The prefix is the UTF-8 byte count, not the char count: "Kö" gets 3.
		/// </summary>
		public Wire Str(string s)
		{
			byte[] b = Encoding.UTF8.GetBytes(s);
			Short(b.Length);
			bytes.AddRange(b);
			return this;
		}

		public BinaryInputStream Stream()
		{
			byte[] b = bytes.ToArray();
			return new BinaryInputStream(new ByteArrayInputStream(b, b.Length));
		}
	}

	private static byte[] Body(RequestPacket request)
	{
		ByteArrayOutputStream bos = new ByteArrayOutputStream();
		request.WriteRequestBody(new BinaryOutputStream(new DataOutputStream(bos)));
		return bos.toByteArray();
	}

	[Fact]
	public void MakeFullPacketFramesSequenceLengthTypeAndBody()
	{
		GameConnection connection = new GameConnection();

		// Sequence 1, length 5 (type byte and int body), type 56 in one byte, player number.
		byte[] delete = connection.MakeFullPacket(new CharaDelRequest(0x01020304));
		Assert.Equal(new byte[] { 1, 0, 5, (byte)PacketType.PACKET_TYPE_CHRDEL, 1, 2, 3, 4 }, delete);

		// The next frame takes sequence 2; a type above 255 goes as byte 1 and a big-endian short.
		byte[] bonus = connection.MakeFullPacket(new LoginBonusGetRequestPacket());
		int type = (int)PacketType.PACKET_TYPE_LOGIN_BONUS_GET;
		// The length of 3 counts the marker byte 1 and the two type bytes; the body is empty.
		Assert.Equal(new byte[] { 2, 0, 3, 1, (byte)(type >> 8), (byte)type }, bonus);
	}

	[Fact]
	public void RequestBodyIsWrittenBigEndianWithLengthPrefixedStrings()
	{
		byte[] body = Body(new GuildInfoSetRequest(0x01020304, null, "Kö", "hello guild"));

		// The int comes first, then four zero bytes, then a prefix of 3 and the UTF-8 bytes of
		// "Kö".
		byte[] head = { 1, 2, 3, 4, 0, 0, 0, 0, 0, 3, (byte)'K', 0xC3, 0xB6 };
		// Only the head is compared; the zipped message is checked by reading it back.
		Assert.Equal(head, body[..head.Length]);

		// The message goes out zipped; reading the rest back with the same flag gives it whole.
		BinaryInputStream rest = new BinaryInputStream(new ByteArrayInputStream(body[head.Length..], body.Length - head.Length));
		Assert.Equal("hello guild", rest.ReadStdString(withZipped: true));
		Assert.True(rest.EndOfStream());
	}

	[Fact]
	public void RankingReplyReadsRowsAndItsOptionalTail()
	{
		Wire wire = new Wire().Short(2)
			.Int(11).Byte(3).Short(70).Str("Aki").Int(900).Int(1).Int(5)
			.Int(12).Byte(4).Short(65).Str("Ren").Int(850).Int(2).Int(6);
		DefenseRankingResponsePacket shortReply = new DefenseRankingResponsePacket();
		// The input ends after the rows, so the flag and best score keep their defaults.
		Assert.True(shortReply.ReadResponse(wire.Stream()));
		Assert.Equal(new[] { "Aki", "Ren" }, Array.ConvertAll(shortReply.dataS, r => r.firstCharaInfo.name));
		Assert.Equal(850, shortReply.dataS[1].score);
		Assert.Equal(65, shortReply.dataS[1].firstCharaInfo.level);
		Assert.False(shortReply.isExistMyRankData);
		Assert.Equal(0, shortReply.bestScore);

		// Appends a flag byte of 1, one own-rank row in the same layout, then a best score of
		// 1200.
		wire.Byte(1).Int(12).Byte(4).Short(65).Str("Ren").Int(850).Int(2).Int(6).Int(1200);
		DefenseRankingResponsePacket fullReply = new DefenseRankingResponsePacket();
		fullReply.ReadResponse(wire.Stream());
		Assert.True(fullReply.isExistMyRankData);
		Assert.Equal(2, fullReply.myRankData.rankingRank);
		Assert.Equal(1200, fullReply.bestScore);
	}

	[Fact]
	public void RewardReplyReadsByteCountedItemsAndEachTrailingBlockInTurn()
	{
		// The item count is a single byte; each item is an int number and a short amount.
		Wire wire = new Wire().Int((int)ServerApiResult.GAMEAPIRESULT_OK).Byte(2)
			.Int(1001).Short(3)
			.Int(1002).Short(40000)
			.Int(500).Int(60).Int(7);
		AchieveGainAllResponsePacket partial = new AchieveGainAllResponsePacket();
		partial.ReadResponse(wire.Stream());
		Assert.Equal(ServerApiResult.GAMEAPIRESULT_OK, partial.result);
		// 0x9C40 reads back as 40000, so the amount is read as unsigned.
		Assert.Equal(40000, partial.gain_itemS[1].item_amount);
		Assert.Equal(7, partial.gain_job_exp);
		// The stream ended after the third int, so later fields keep their defaults.
		Assert.Equal(0, partial.gain_shop_coin);
		Assert.Null(partial.FailedItemNos);

		// The second int after the three ints is the gacha coin, then an inventory type byte and
		// an int count of failed item numbers.
		wire.Int(8).Int(9).Byte((int)InventoryType.PRESENT).Int(2).Int(1003).Int(1004);
		AchieveGainAllResponsePacket full = new AchieveGainAllResponsePacket();
		full.ReadResponse(wire.Stream());
		Assert.Equal(9, full.gain_gacha_coin);
		Assert.Equal(InventoryType.PRESENT, full.GainInventoryType);
		Assert.Equal(new[] { 1003, 1004 }, full.FailedItemNos);
	}
}
