using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

// Top 3 dialog class for the Top 3 dialog

public class Top3Dialog : AbstractPokerDialog
{
	// METHODS
	// Interface methods
	public override DialogUIControllerActual.DialogsAvailable DialogType
	{
		get {return DialogUIControllerActual.DialogsAvailable.Top3; }
	}

	// Event Handler methods
	public void ContinueButtonClicked()
	{
		// Hide the dialog
		HideDialog();
	}

	/// <summary>
	/// aRank is expected to be 1, 2 or 3. Any other value leaves the last selection in place, which
	/// may be null.
	/// </summary>
	public void PlayerClicked(int aRank)
	{
		// Figure out which player was clicked and select them
		if (aRank == 1)
			_selectedPlayer = _rank1Player;
		else if (aRank == 2)
			_selectedPlayer = _rank2Player;
		else if (aRank == 3)
			_selectedPlayer = _rank3Player;
		
		// If something went wrong abort
		if (_selectedPlayer == null)
			return;
		
		// Open the Fortune browser to the selected player
		UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, _selectedPlayer);
		
		// Set internal flag we just clicked, because we will go to shop, but we don't want to show the shop!
		_playerClicked = true;
		
		// Hide the dialog
		HideDialog();
	}
	
	/// <summary>
	/// These handlers have empty bodies, so they only give UI events something to call.
	/// </summary>
	public void HighlightPlayer(int aRank)
	{
	}

	public void DimPlayer(int aRank)
	{
	}
	

	// Overridden methods
	public override void HideDialog()
	{
		// Do not hide via escape tap, backplane tap etc.
		if (Animating)
			return;

		// Check this internal flag to stop us from going to the Shop, if user clicked a player avatar!
		if (!_playerClicked)
		{
			// Show the shop dialog
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
		}

		// Call parent
		base.HideDialog();
	}

	// Called when the dialog is being initialised with parameters
	public override void Init(PokerDialogParameters aParams = null)
	{
		// Call the parent virtual method at the start of our own code
		base.Init(aParams);
		
		// Figure out which one to display
		IList<IQ.Player> _top3Lists = new List<IQ.Player>();
		// There must be at least three country scores for the country list to be used; otherwise
		// the world list is shown.
		if (PokerIQLogic.Instance.IQFront.scoreModel.GetCountryScores(0).Count < 3)
		{
			Title.localPosition = WorldHeadlinePosition;
			Subtitle.gameObject.SetActive(false);
			
			// Indexes 0 to 2 are read further down, so the world list must also hold three entries
			// or Init throws.
			_top3Lists = PokerIQLogic.Instance.IQFront.scoreModel.GetWorldScores(3);
		}
		else
		{
			Title.localPosition = CountryHeadlinePosition;
			// The subtitle is built from the user's own country, and it is filled in only on the
			// country branch.
			Subtitle.text = "IN " + PokerIQLogic.Instance.IQFront.countriesModel.GetCountry(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().countryid).name.ToUpper();
			
			_top3Lists = PokerIQLogic.Instance.IQFront.scoreModel.GetCountryScores (3);
		}

		// Store the normal y position of the helpers, so that we can always move to a fixed position
		_rank1NormalY = Rank1.transform.localPosition.y;
		_rank2NormalY = Rank2.transform.localPosition.y;
		_rank3NormalY = Rank3.transform.localPosition.y;
		
		// We got three players of the fortune, arrange them properly
		// Rank 1
		_rank1Player = _top3Lists[0];
		Rank1AvatarFrame.InitWithWealth (_top3Lists[0].Score);

		// flag
		if (!string.IsNullOrEmpty(_top3Lists[0].countryid))
			Rank1Flag.sprite = FlagSpriteReference.GetSprite(_top3Lists[0].countryid);

		// picture
		ProfilePictureCache.Instance.LoadProfilePictureToImage(_top3Lists[0], Rank1Portrait);
		
		// Name
		Rank1NameField.text = _top3Lists[0].firstName;
		// The score is a long, formatted as a chip amount.
		Rank1WealthField.text = PokerMisc.FormatChipAmountWithDollarSign(_top3Lists[0].Score);

		// Rank 2
		_rank2Player = _top3Lists[1];
		Rank2AvatarFrame.InitWithWealth (_top3Lists[1].Score);
		
		// flag
		if (!string.IsNullOrEmpty(_top3Lists[1].countryid))
			Rank2Flag.sprite = FlagSpriteReference.GetSprite(_top3Lists[1].countryid);

		// picture
		ProfilePictureCache.Instance.LoadProfilePictureToImage(_top3Lists[1], Rank2Portrait);
		
		// Name
		Rank2NameField.text = _top3Lists[1].firstName;
		Rank2WealthField.text = PokerMisc.FormatChipAmountWithDollarSign(_top3Lists[1].Score);

		// Rank 3
		_rank3Player = _top3Lists[2];
		Rank3AvatarFrame.InitWithWealth (_top3Lists[2].Score);
		
		// flag
		if (!string.IsNullOrEmpty(_top3Lists[2].countryid))
			Rank3Flag.sprite = FlagSpriteReference.GetSprite(_top3Lists[2].countryid);

		// picture
		ProfilePictureCache.Instance.LoadProfilePictureToImage(_top3Lists[2], Rank3Portrait);
		
		// Name
		Rank3NameField.text = _top3Lists[2].firstName;
		Rank3WealthField.text = PokerMisc.FormatChipAmountWithDollarSign(_top3Lists[2].Score);
	}

	// PROPERTIES
	// INTERFACE
	[Header("Settings")]
	public Vector2 WorldHeadlinePosition;
	public Vector2 CountryHeadlinePosition;

	// UI ELEMENTS
	[Header("UI Elements")]
	public Transform Title;
	public TextMeshProUGUI Subtitle;
	
	public GameObject Rank1;
	public WealthStatusFrame Rank1AvatarFrame;
	public Image Rank1Flag;
	public Image Rank1Portrait;
	public Text Rank1NameField;
	public Text Rank1WealthField;
	
	public GameObject Rank2;
	public WealthStatusFrame Rank2AvatarFrame;
	public Image Rank2Flag;
	public Image Rank2Portrait;
	public Text Rank2NameField;
	public Text Rank2WealthField;
	
	public GameObject Rank3;
	public WealthStatusFrame Rank3AvatarFrame;
	public Image Rank3Flag;
	public Image Rank3Portrait;
	public Text Rank3NameField;
	public Text Rank3WealthField;

	// PRIVATE
	// Y-Positions for all avatars, stored, so we can always move to them - we can't always move to y=0
	private float _rank1NormalY;
	private float _rank2NormalY;
	private float _rank3NormalY;

	private IQ.Player _rank1Player;
	private IQ.Player _rank2Player;
	private IQ.Player _rank3Player;
	
	private IQ.Player _selectedPlayer;	// Player selected in Top 3 of fortune

	private GameObject _hiliteTarget;
	private float _hiliteTargetY;

	/// <summary>
	/// This flag is never reset in the code shown, so once it is set, later hides on the same
	/// instance skip the shop as well.
	/// </summary>
	private bool _playerClicked = false;		// internal flag, set when user clicked a player avatar
}
