/// <summary>
/// Plain record of public fields for a blind: index, big flag, amount and firstround flag.
/// </summary>
public class Blind {
	public Blind() {}

	public int index;
	public bool big;
	public int amount;
	public bool firstround;
}
