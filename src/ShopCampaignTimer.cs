using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a component responsible for managing and controlling the behavior of a shop campaign timer.
/// </summary>
public class ShopCampaignTimer : MonoBehaviour
{
    //===============================================================================

    public Text TimerReadout;

    //===============================================================================

    void OnEnable()
    {
        // Runs once immediately and then every second while enabled, so the readout is filled as
        // soon as the object appears.
        InvokeRepeating("CampaignLeftCoroutine", 0, 1f);
    }

    //===============================================================================

    void OnDisable()
    {
        // Stops the repeating call so a disabled timer does no work and does not touch the
        // readout.
        CancelInvoke();
    }

    //===============================================================================

    void CampaignLeftCoroutine()
    {
        Debug.Log("CampaignLeftCoroutine");

        TimeSpan timeSpan = TimeSpan.Zero;

        // The readout always shows 00:00:00 here, because the span is zero on every tick.
        TimerReadout.text = string.Format("{0:hh\\:mm\\:ss}", timeSpan);
    }

    //===============================================================================
} // end public class ShopCampaignTimer : MonoBehaviour
