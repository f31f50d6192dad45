/*
 * Declares the callback signature that receives one IPokerDialog value.
 */
using UnityEngine;

public class PokerUIDelegates
{
    #region General UI Delegates
    public delegate void DialogHandler (IPokerDialog aValue);
	#endregion

}
