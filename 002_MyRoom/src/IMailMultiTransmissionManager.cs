/// <summary>
/// Sends a subject and message, then reports a ServerApiResult to the callback.
/// </summary>
public interface IMailMultiTransmissionManager
{
	void Transmission(System.Action<ServerApiResult> dst, string subject, string message);
}
