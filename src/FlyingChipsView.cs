using UnityEngine;

/// <summary>
/// Flies pooled chips from this point to MoveTarget; the group view sets the target before each
/// flight. Bigger amounts fly more chips, up to MaxChipsPerFlight.
/// </summary>
public class FlyingChipsView : MonoBehaviour
{
    public Transform MoveTarget;
    public int MaxChipsPerFlight = 5;
    public float FlightTime = 0.5f;

    private FlyingChipsGroupView _groupView;

    public void FlyChips(long aChipAmount)
    {
        if (_groupView == null)
        {
            _groupView = GetComponentInParent<FlyingChipsGroupView>();
        }

        // One chip per digit of the amount: 5 flies one chip, 25000 five.
        int chips = Mathf.Clamp(aChipAmount.ToString().Length, 1, MaxChipsPerFlight);
        for (int i = 0; i < chips; i++)
        {
            GameObject chip = _groupView.ChipPool.GetFromPool();
            chip.SetActive(true);
            chip.transform.position = transform.position;
            // Parented to the target so the flight ends at its local origin.
            chip.transform.SetParent(MoveTarget, true);
            LeanTween.moveLocal(chip, Vector3.zero, FlightTime).setDelay(i * 0.05f).setEase(LeanTweenType.easeOutQuart).setOnComplete(() =>
            {
                chip.transform.SetParent(_groupView.ChipPool.transform, false);
                chip.SetActive(false);
            });
        }
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        LeanTween.cancel(gameObject);
    }
}
