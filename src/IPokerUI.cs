/// <summary>
/// Minimal contract for a UI part that can be shown and hidden.
/// </summary>
public interface IPokerUI
{
	void ShowUI();
	void HideUI();
}
