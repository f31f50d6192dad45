/*
 * Displays a message dialog configured entirely from GenericParameters. Init sets the text and the
 * confirm button label once, and decides whether the confirm and close buttons appear.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericDialog : AbstractPokerDialog
{
    #region "Inspector Elements"
    [Header("UI Elements")]
    public GameObject Closebutton;
    public GameObject ConfirmButton;
    public Text ContentText;
    public Text ButtonText;
    #endregion  

    #region "Public Properties"
    public override DialogUIControllerActual.DialogsAvailable DialogType
    {
        get
        {
            return DialogUIControllerActual.DialogsAvailable.Generic;
        }
    }
    #endregion

    #region "State Changing Functions"
    void SetContentText(string content)
    {
        ContentText.text = content;
    }

    void SetConfirmText(string content)
    {
        ButtonText.text = content;
    }

    void ShowConfirmButton(bool show)
    {
        ConfirmButton.SetActive(show);
    }

    void ShowCloseButton(bool show)
    {
        Closebutton.SetActive(show);
    }
    #endregion

    public override void Init(PokerDialogParameters aParams = null) 
    {
        base.Init(aParams);

        // The cast requires GenericParameters: null leads to a NullReferenceException on the next
        // line, and any other parameter type throws InvalidCastException.
        GenericParameters _parameters = (GenericParameters)aParams;

        SetContentText(_parameters.Text);
        SetConfirmText(_parameters.ButtonText);
        ShowConfirmButton(_parameters.HasConfirmButton);
        ShowCloseButton(_parameters.HasCloseButton);
    }
}
