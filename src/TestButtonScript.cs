/*
 * Test button handlers: the first shows the generic throbber and hides it after a 4.5-second
 * coroutine, and the other three open different dialogs with fixed parameters.
 */
using UnityEngine;
using System.Collections;

public class TestButtonScript : MonoBehaviour
{
    public void TestButton1()
    {
        UIEventManager.Instance.FireThrobberUIRequest(true, ThrobberUIController.RequestIDs.GENERIC);
        StartCoroutine(Delayed());
    }

    public void TestButton2()
    {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.WealthStatusMastered, new WealthStatusMasteredParameters(2), false);
    }

    public void TestButton3()
    {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Generic, new GenericParameters("qweqew", true, "OK", false), false);
    }

    public void TestButton4()
    {
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.WealthStatusInfo, new WealthStatusInfoParameters(true, -1), false);
    }

    IEnumerator Delayed()
    {
        // Each TestButton1 call starts its own coroutine, so each one sends its own hide request
        // 4.5 seconds after its show.
        yield return new WaitForSeconds(4.5f);
        UIEventManager.Instance.FireThrobberUIRequest(false, ThrobberUIController.RequestIDs.GENERIC);
    }

    private void DelayedMethod()
    {
        Debug.Log("HELLO WORLD");
    }
}
