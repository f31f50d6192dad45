/*
 * Test hooks that fire Animator triggers on this object and on a separately assigned splash
 * Animator.
 */
using UnityEngine;

public class villeanimationtesttrigger : MonoBehaviour
{
	
		public Animator splashAnimator;

		private Animator TesterAnimator;

		// Use this for initialization
		void Start ()
		{

				// The Animator is cached only here, so the trigger methods need Start to have run
				// first.
				TesterAnimator = GetComponent<Animator> ();

		}

		public void TriggerAny (string triggername)
		{
				TesterAnimator.SetTrigger (triggername);
		}

		public void TriggerDoJump ()
		{
				TesterAnimator.SetTrigger ("DoJump");
		}

		public void TriggerSplash (int splashNumber)
		{
				if (splashAnimator != null) {
						// Only 1 and 2 fire a trigger; any other number, or a missing
						// splashAnimator, does nothing.
						switch (splashNumber) {
						case 1:
								splashAnimator.SetTrigger ("Splash1");
								break;
						case 2:
								splashAnimator.SetTrigger ("Splash2");
								break;
						}
				}
		}

		//Add integers a and b.
		public int laskeaplusb (int a, int b)
		{
				// Overflow wraps unless checked arithmetic is on, so int.MaxValue + 1 gives
				// int.MinValue.
				return a + b;
		}

}
