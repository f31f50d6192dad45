/*
 * Shows the unlock message for a new lobby location; on continue, it hides itself and starts the
 * location's lock animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewLocationDialog : AbstractPokerDialog
{
    public Text Text;

    private LobbyLocation _location;

    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.NewLocation;
        }
    }

    /// <summary>
    /// Needs _location, which is only set when Init received parameters.
    /// </summary>
    public void ContinueButtonClicked()
    {
        HideDialog();

        _location.Lock.GetComponent<Animator>().enabled = true;
        _location.UpdateGraphicsAfter(2.3f);
    }

    public override void Init(PokerDialogParameters aParams = null)
    {
        base.Init(aParams);

        if(aParams != null)
        {
            // The parameters must be a NewLocationParameters; any other type makes this cast
            // throw.
            NewLocationParameters param = (NewLocationParameters)aParams;
            _location = param.Location;

            SetContent(_location.VisibleName);
        }
    }

    private void SetContent(string aLocationName)
    {
        Text.text = "Congratulations!\n" +
            "You have unlocked " + aLocationName.ToUpper() + ".\n" +
            "Good luck finding all its FORTUNES!";
    }
}
