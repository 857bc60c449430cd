/// <summary>
/// One row of RecoveryInvalidFieldData.
/// </summary>
public class RecoveryInvalidFieldElement
{
	public int id;
}
