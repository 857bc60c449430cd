/*
 * Exposes a settable possession_money. UpdateStart returns a Coroutine and takes an Action.
 */
namespace MyRoom
{
	public interface IPossessionMoneyAcquisition
	{
		int possession_money { get; set; }
		UnityEngine.Coroutine UpdateStart(System.Action dst);
	}
}
