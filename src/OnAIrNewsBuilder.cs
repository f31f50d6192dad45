/*
 * Writes a feed line into a UI Text as rich text, with the type and the content in separate color
 * tags joined by " : "; Start shows a fixed heading.
 */
using UnityEngine.UI;
using UnityEngine;

public  class OnAirNewsBuilder : MonoBehaviour{
	
	public Text titleText;
	public  void writeText(string feedTypeText, string feedContentText)
	{
		string mixedText = "<color=#FCCB4FFF>" + feedTypeText + " : </color>" +
				"<color=#FFFFFFFF>" + feedContentText + "</color>";
		titleText.text = mixedText;
	}

	void Start () {
		string feedTypeText = "FORTUNE INTRODUCTION" ; 
		string feedContentText = "HOT NEW FORTUNES" ;
		writeText (feedTypeText,feedContentText);
	}

}
