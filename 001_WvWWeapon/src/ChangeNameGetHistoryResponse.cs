/// <summary>
/// Decodes an int count, then that many NameHistory entries, each an int timestamp followed by old
/// and new names read with ReadStdString's default arguments; count is kept alongside the array.
/// </summary>
public class ChangeNameGetHistoryResponse : ResponsePacket
{
	public struct NameHistory
	{
		public int timestamp;

		public string old_name;

		public string new_name;
	}

	public int count;

	public NameHistory[] name_histroy = new NameHistory[0];

	public ChangeNameGetHistoryResponse()
	{
	}

	public override bool ReadResponse(BinaryInputStream response)
	{
		count = response.ReadInt();
		name_histroy = new NameHistory[count];
		for (int i = 0; i < count; i++)
		{
			name_histroy[i].timestamp = response.ReadInt();
			name_histroy[i].old_name = response.ReadStdString();
			name_histroy[i].new_name = response.ReadStdString();
		}
		return true;
	}
}
