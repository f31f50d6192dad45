using UnityEngine;
using SELRANEX;

public class TurnTimeView : MonoBehaviour
{
    #region variables

    // animation for countdown; duration == 6 seconds;
    public Animator timerAnimator;

    /// <summary>
    /// Turn length in seconds; must be nonzero before PlayTurnTimeAnimation runs, because it
    /// divides by it.
    /// </summary>
    public float TurnTime;

    // game object which needs to be enabled only all animations run
    public GameObject[] timerGameObjects;

    public const float ORIGINAL_TIMER_ANIMATION_LENGTH = 6;

    #endregion variables

    /// <summary>
    /// Timer objects start hidden until a turn begins.
    /// </summary>
    private void Awake()
    {
        /* Turn timer view: hide timer game object */
        for (int i = 0; i < timerGameObjects.Length; i++)
        {
            timerGameObjects[i].SetActive(false);
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// stop the turn timemr when user event, i.e. user action is taken (fold or raise or check)
    /// </summary>
    /// <param name="aUIElement"></param>
    public void HandleTurnActionTaken(UIEventManager.UIElements aUIElement)
    {
        if (aUIElement == UIEventManager.UIElements.TurnTimer)
            return;

        StopTurnTimeAnimation();
    }

    /// <summary>
    /// Plays a turn time animation
    /// </summary>
    [ContextMenu("PlayTurnTimeAnimation")]
    public void PlayTurnTimeAnimation()
    {
        // Scales the 6-second clip to fill TurnTime: a 12 s turn gives 6/12 = 0.5, half speed, and
        // a 3 s turn gives 2.
        const float minSpeedMult = 1;   // at most fast the original speed
        float speedMult = minSpeedMult;

        speedMult *= ORIGINAL_TIMER_ANIMATION_LENGTH;
        speedMult /= TurnTime;

        // "TimerMultiplier" and "TimerStart" must match parameter names in the Animator
        // controller.
        timerAnimator.SetFloat("TimerMultiplier", speedMult);
        timerAnimator.SetTrigger("TimerStart");

        /* Turn timer view: show timer game object */
        for (int i = 0; i < timerGameObjects.Length; i++)
        {
            timerGameObjects[i].SetActive(true);
        }
    }

    /// <summary>
    /// Stops the turn time animation.
    /// </summary>
    [ContextMenu("StopTurnTimeAnimation")]
    public void StopTurnTimeAnimation()
    {
        /* Turn timer view: hide timer game object */
        for (int i = 0; i < timerGameObjects.Length; i++)
        {
            timerGameObjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// UIEventManager.Instance must still exist when this object is destroyed, or the unsubscribe
    /// throws.
    /// </summary>
    private void OnDestroy()
    {
        UIEventManager.Instance.TurnActionTaken -= HandleTurnActionTaken;
    }
}
