/*
 * Exposes the sidebar's log, charts, medal and fortune buttons as inspector references, with
 * ShowLog and ShowCharts as targets for button clicks.
 */
using SELRANEX;
using UnityEngine;
using UnityEngine.UI;

public class SidebarMenuButtons : MonoBehaviour
{
    // UI fields 
    public Button LogButton;
    public Button ChartsButton;

    public Button MedalButton;
    public Button FortuneButton;

    // MonoBehaviour implementation 
    // ==============================================================

    private void Start()
    {
    }

    //UI Event Handlers 
    public void ShowLog()
    {
    }

    public void ShowCharts()
    {
    }
}
