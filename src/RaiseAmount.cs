/*
 * Writes a given float into a UI Text label as a string.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RaiseAmount : MonoBehaviour
{

    public Text sliderText;
    private String sliderTextString = "0";

    public void textUpdate(float textUpdateNumber)
    {
        // Default float formatting, so 3 shows as "3" and 2.5 as "2.5".
        sliderTextString = textUpdateNumber.ToString();
        sliderText.text = sliderTextString;


    }

}
