using UnityEngine;

/// <summary>
/// One banner over the local player's seat (fold, all-in, waiting); hidden until shown.
/// </summary>
public class OwnPlayerActionBannerView : MonoBehaviour
{
    public GameObject Banner;

    public void Show()
    {
        Banner.SetActive(true);
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        Banner.SetActive(false);
    }
}
