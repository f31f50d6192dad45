/// <summary>
/// Parameter subclass whose SampleVariable a dialog like SampleDialog reads after casting its Init
/// argument.
/// </summary>
public class SampleParameters : PokerDialogParameters
{
	public string SampleVariable = "This is a sample variable we might want to pass to the SampleDialog when opening it.";

	/// <summary>
	/// Sample parameter set
	/// </summary>
	public SampleParameters() : base()
	{

	}
}
