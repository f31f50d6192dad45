/*
 * Toggles the control-button panel's "show" animator flag and switches the exit label between EXIT
 * and CLOSE to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlButtonExit : MonoBehaviour {

    public Animator controlButtonsAnimator;
    public Text exitButtonText;
    private bool toggleBool = false;

    public void ToggleButtons()
    {
        toggleBool = !toggleBool;
        controlButtonsAnimator.SetBool("show", toggleBool);
        if (toggleBool)
            exitButtonText.text = "CLOSE";
        else
            exitButtonText.text = "EXIT";
    }

    void Awake()
    {
        // This matches the initial false toggle state.
        exitButtonText.text = "EXIT";
    }
}
