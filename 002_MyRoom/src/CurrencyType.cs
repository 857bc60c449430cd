/// <summary>
/// The currency a guild treasury payment is made in.
/// </summary>
public enum CurrencyType
{
}
