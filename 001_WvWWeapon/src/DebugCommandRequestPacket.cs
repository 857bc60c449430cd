/// <summary>
/// Uses the same body as the command request but is sent under the debug command packet type. It
/// writes the command string with flag false, then the argument text with flag true; the second
/// constructor builds that text with string.Format.
/// </summary>
public class DebugCommandRequestPacket : RequestPacket
{
	public string command;
	public string all_args;

	public PacketType packetType
	{
		get
		{
			return PacketType.PACKET_TYPE_DEBUGCOMMAND;
		}
	}

	public DebugCommandRequestPacket(string command, string all_args)
	{
		this.command = command;
		this.all_args = all_args;
	}

	public DebugCommandRequestPacket(string command, string fmt, params object[] argS)
	{
		this.command = command;
		all_args = string.Format(fmt, argS);
	}

	public void WriteRequestBody(BinaryOutputStream request)
	{
		request.WriteStdString(command, false);
		request.WriteStdString(all_args, true);
	}
}
