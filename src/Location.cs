/// <summary>
/// Cities numbered 1 to 6 with None as -1, so default(Location), which is 0, matches no member.
/// </summary>
public enum Location
{
	None = -1,
	LasVegas = 1,
	Macau = 2,
	MonteCarlo = 3,
	London = 4,
	Oz = 5,
	NewYork = 6,
}
