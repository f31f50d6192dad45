/*
 * Holds unchangeable settings for GenericDialog, fixed in the constructor and read through
 * getters; the close callback is handed to the base parameters.
 */
using UnityEngine;
using System;

public class GenericParameters : PokerDialogParameters
{
   
    string _text;
    string _buttonText;
    bool _hasConfirmButton;
    bool _hasCloseButton;

    /// <summary>
    /// The defaults give a confirm button labelled OK and no close button, so
    /// GenericParameters("text") yields a single-button message.
    /// </summary>
    public GenericParameters(
        string aTextContent, 
        bool aHasConfirmButton = true,
        string aButtonText = "OK", 
        bool aHasCloseButton = false, 
        Action<PokerDialogParameters.CloseReason> aDialogClosedNotify = null) : base(aDialogClosedNotify) 
    {
        _text = aTextContent;
        _buttonText = aButtonText;
        _hasConfirmButton = aHasConfirmButton;
        _hasCloseButton = aHasCloseButton;
    }

    public string Text {
        get { return _text; }
    }

    public string ButtonText {
        get { return _buttonText; }
    }

    public bool HasConfirmButton {
        get { return _hasConfirmButton; }
    }

    public bool HasCloseButton {
        get { return _hasCloseButton; }
    }
}
