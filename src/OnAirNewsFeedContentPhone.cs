/*
 * Holds the title text and button that the phone carousel container fills in.
 */
using UnityEngine;

using UnityEngine.UI;

public class OnAirNewsFeedContentPhone : MonoBehaviour {	
	public Animator OnAirMessageChangerAnimator;
	
	public UnityEngine.UI.Text Title;
	public UnityEngine.UI.Button ShowButton;
	
}
