using System;

//-----------------------------------------
// Data class encapsulating parameters for
// the buy in dialog
//-----------------------------------------
public class BuyInParameters : PokerDialogParameters
{
	//---------------------------------------------------
	// Constructor
	//---------------------------------------------------
	public BuyInParameters() : base(null) {}

	/// <summary>
	/// In the dialog, a value of zero here means the room has no upper limit.
	/// </summary>
	public long RoomMinimum;

	public long RoomMaximum;

	public long PlayerChips;

	/// <summary>
	/// Any value above zero turns the dialog into a rebuy with a stand-up countdown.
	/// </summary>
	public int RebuySeconds;

	//-- Process Action paramaters
	public Action<long> ChipsSelectedEvent;
}
