/*
 * Lets any code open a dialog by type through a static event, without a reference to the UI
 * controller. It also keeps the current dialog and its type in static fields.
 */
using UnityEngine;

public class DialogManager
{
    public delegate void DialogTypeHandler(DialogUIControllerActual.DialogsAvailable aType, PokerDialogParameters aParams = null, bool aForceOnTop = false);
    public static event DialogTypeHandler ShowDialogEvent;
    /// <summary>
    /// Does nothing when no handler is subscribed, so a ShowDialog call made before one registers
    /// is dropped.
    /// </summary>
    public static void ShowDialog(DialogUIControllerActual.DialogsAvailable aType, PokerDialogParameters aParams = null, bool aForceOnTop = false)
    {
        if (ShowDialogEvent != null)
            ShowDialogEvent(aType, aParams, aForceOnTop);
    }

    /// <summary>
    /// Starts as 0, the first member of the DialogsAvailable enum.
    /// </summary>
    public static DialogUIControllerActual.DialogsAvailable CurrentDialogType = 0;
    public static IPokerDialog CurrentDialog;
}
