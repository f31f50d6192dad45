/*
 * One page of the launcher dialog sequence, holding its buttons and gift text and passing continue
 * clicks to the LauncherDialogs stepper.
 */
using UnityEngine;
using UnityEngine.UI;

public class LauncherDialog : MonoBehaviour
{
	[Header("Settings")]
	public bool FirstTimeRewardDialog;
	[Header("References")]
	public LauncherDialogs LauncherDialogs;
	[Header("UI Elements")]
	public GameObject ButtonWait;
	public GameObject ButtonContinue;
	public Text GiftAmount;

	///////

	public void ContinueButtonClicked()
	{
		LauncherDialogs.StepForward();
	}
}
