/// <summary>
/// Table access levels Public, Buddies and Private, numbered 0 to 2.
/// </summary>
public enum TablePrivacyLevel
{
	Public = 0,
	Buddies = 1,
	Private = 2,
}
