using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the background of one player location: entry i of Backgrounds is the background of
/// location value i.
/// </summary>
public class PlayerLocationChanger : MonoBehaviour
{
    public List<GameObject> Backgrounds = new List<GameObject>();

    public void ChangeBackground(int aBackgroundIndex)
    {
        for (int i = 0; i < Backgrounds.Count; i++)
        {
            Backgrounds[i].SetActive(i == aBackgroundIndex);
        }
    }
}
