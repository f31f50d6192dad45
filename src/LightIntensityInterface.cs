/// <summary>
/// Lets an implementing object apply a new light intensity multiplier.
/// </summary>
internal interface LightIntensityInterface
{
	void ChangeValue(float aIntensityMultiplier);
}
