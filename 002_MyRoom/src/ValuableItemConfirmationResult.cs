/// <summary>
/// The button the player chose on the valuable item confirmation window.
/// </summary>
public enum ValuableItemConfirmationResult
{
	kConfirmationOK,
	kConfirmationCancel,
}
