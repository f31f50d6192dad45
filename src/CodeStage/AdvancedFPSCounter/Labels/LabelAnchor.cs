/*
 * Six byte-backed label anchors, with the two center anchors numbered last as 4 and 5.
 */
namespace CodeStage.AdvancedFPSCounter.Labels
{
	public enum LabelAnchor : byte
	{
		UpperLeft = 0,
		UpperRight = 1,
		LowerLeft = 2,
		LowerRight = 3,
		UpperCenter = 4,
		LowerCenter = 5,
	}
}
