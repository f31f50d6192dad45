/*
 * Forwards the count-up and cash pile calls to the referenced ShopStatusDialog, letting another
 * component trigger them.
 */
using UnityEngine;

public class ShopStatusDialogHelper : MonoBehaviour
{
    [Header("References")]
    public ShopStatusDialog ShopStatus;

    public void CashCountdown()
    {
        ShopStatus.CashCountdown();
    }

    public void CashPileMove()
    {
        ShopStatus.CashPileMove();
    }
}
