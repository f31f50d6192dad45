/*
 * Dialog contract made of a type tag, a RectTransform, show, hide, Init with optional parameters
 * and a dismiss event.
 */
using UnityEngine;

public interface IPokerDialog
{

	DialogUIControllerActual.DialogsAvailable DialogType { get;}

	event PokerUIDelegates.DialogHandler DismissDialogEvent;

	RectTransform rectTransform { get;}

	void ShowDialog();

	void HideDialog();

	void Init(PokerDialogParameters aParams = null);

}
