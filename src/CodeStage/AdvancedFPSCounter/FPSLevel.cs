/*
 * Three frame-rate severity levels stored in a byte, ordered Normal, Warning, Critical.
 */
namespace CodeStage.AdvancedFPSCounter
{
	public enum FPSLevel : byte
	{
		Normal = 0,
		Warning = 1,
		Critical = 2,
	}
}
