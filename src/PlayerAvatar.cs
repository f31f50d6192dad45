/*
 * Shows the player's first name on a label and appends the full name to the game object's name.
 */
using UnityEngine;
using UnityEngine.UI;
using IQ;

public class PlayerAvatar : MonoBehaviour 
{

	public Text PlayerName;
		
	// Use this for initialization
	public void Init (IQ.Player aPlayer)
	{
		PlayerName.text = aPlayer.firstName;
		gameObject.name = gameObject.name + " " + aPlayer.FullName;
	}
}
