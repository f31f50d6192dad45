/*
 * Holds references to the text, image and button elements of an on-air message template.
 * OnAirBaseDialogPhone looks this component up on each instantiated template and writes the
 * message and player details into these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericOnAirUIPhone : MonoBehaviour {

	[Header("On Air Elements")]
	public Text TitleText;
	public Text MessageText;
	public Image FlavorImage;
	public RawImage FlavorRawImage;
    public Button MoreInfoButton;

	[Header("Player Info Elements")]
	public WealthStatusRibbon WealthRibbon;
	public WealthStatusFrame WealthFrame;
	public Text PlayerNameText;
	public Text CountryText;
	public Text WealthText;
	public Image FlagImage;
	public Button AskBuddyButton;

	public Image AvatarImage;
}
