/// <summary>
/// Power-of-two offer flags, combined with | and tested with &amp; by the shop offers.
/// </summary>
[System.Flags]
public enum InAppOfferFlags
{
	Autoload = 1,
	Save50 = 2,
	Popular = 4
}
