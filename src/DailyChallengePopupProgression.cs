/*
 * Shows a daily-challenge progress popup with its text and progress, and removes itself from the
 * notification queue before it is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengePopupProgression : MonoBehaviour
{
    public Text DailyChallengeText;
    public Text ProgressText;

    void Start()
    {

    }

    void Update()
    {

    }

    public void SetText(string aText)
    {
        DailyChallengeText.text = aText;
    }

    public void SetProgress(string aText)
    {
        ProgressText.text = aText;
    }

    public void DestroySelf()
    {
        DailyChallengeNotification.Instance.RemoveProgressAnimationFromQueue(this.gameObject);
        Destroy(this.gameObject);
    }
}
