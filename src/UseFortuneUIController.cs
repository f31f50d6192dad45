/*
 * In-game drawer listing the Fortunes a player can use for a bet or call. Init sizes the drawer to
 * its closed height, passes random values to SetFortuneChipLimits, and subscribes to model events.
 * On the first Fortune model change, one prefab instance per Fortune is created and stored by id.
 * When the player's own Fortunes update, every Fortune is sorted into shown, dimmed or hidden, and
 * the instances are reordered so shown ones come first, then the unusable title, then dimmed ones.
 * OnDestroy removes the subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UseFortuneUIController : MonoBehaviour
{
	[Header("References")]
	public GameObject FortunePrefab;
	public GameObject UnusableTitlePrefab;
	[Header("UI Elements")]
	public Text MaxFortuneValueField;
	public RectTransform FortuneContainer;
	private RectTransform _fortuneDrawer;
	/// <summary>
	/// Buffer for sizeDelta: because Vector2 is a struct, ChangeDrawerHeight copies it, edits y and
	/// writes it back.
	/// </summary>
	private Vector2 _drawerCurrentSize = new Vector2();
	private float _drawerOpenHeight = 1300;
	private float _drawerClosedHeight = 280;
	private bool _drawerIsOpen = false;
	private bool _canUseFortunes = true;
	private long _fortuneChipLimit;
	private long _callChipLimit;
	private GameObject _fortuneTitleUnusable;

	/// <summary>
	/// Maps Fortune id to its instantiated object; FilterFortuneList indexes it by id, so the list
	/// must be populated before filtering.
	/// </summary>
	private Dictionary<int, GameObject> _fortuneListObjects = new Dictionary<int, GameObject>();
	private List<Fortune> _notShownFortunes = new List<Fortune>();
	private List<Fortune> _dimmedFortunes = new List<Fortune>();
	private List<Fortune> _shownFortunes = new List<Fortune>();

	//////////

	public Action<int, int, long> FortuneSelected;

	//////////

	private void Awake()
	{
	}

	//////////

	public void ToggleDrawerClicked()
	{
	}

	public void OpenDrawer()
	{
	}

	public void CloseDrawer()
	{
	}

	public void SetFortuneChipLimits(int aMaxSelectionValue, int aCallValue)
	{
	}

	//////////

	private void AnimateDrawer()
	{
		float toHeight;

		// When closed, both branches aim for the closed height.
		if(_drawerIsOpen == false)
		{
			toHeight = _drawerClosedHeight;

			if(_canUseFortunes == false)
			{
				toHeight = _drawerClosedHeight;
			}
		}
		else
		{
			toHeight = _drawerOpenHeight;
			// Opening also moves the container to x = -20.
			FortuneContainer.localPosition = new Vector3(-20,0,0);
		}

		// Tweens from the current height to the target over 0.5 seconds, calling
		// ChangeDrawerHeight each step.
		LeanTween.value(gameObject, ChangeDrawerHeight, _fortuneDrawer.sizeDelta.y, toHeight, 0.5f).setEase(LeanTweenType.easeOutQuint);
	}

	private void ChangeDrawerHeight(float aHeight)
	{
		_drawerCurrentSize = _fortuneDrawer.sizeDelta;
		_drawerCurrentSize.y = aHeight;
		_fortuneDrawer.sizeDelta = _drawerCurrentSize;
	}

	//////////

	private void EmptyFortuneList()
	{
	}

	private void HandleFortunesUpdated()
	{
		// Unsubscribes first, so the list is built only on the first model change.
		PokerIQLogic.Instance.FortuneModel.ChangedEvent -= HandleFortunesUpdated;
		PopulateFortuneList();
	}

	private void PopulateFortuneList()
	{
		Debug.Log("UseFortuneUIController::PopulateFortuneList: creating bet / call Fortune assets for ingame Fortune drawer");
		// Add below throws ArgumentException if the model holds two Fortunes with the same id.
		_fortuneListObjects.Clear();

		// UnityEngine.Object converts to false when null or destroyed, so the title is created
		// only when missing.
		if(_fortuneTitleUnusable == false)
		{
			Debug.Log("UseFortuneUIController::PopulateFortuneList: created 'Unusable Fortunes' title into drawer");
			_fortuneTitleUnusable = GameObject.Instantiate(UnusableTitlePrefab) as GameObject;
			_fortuneTitleUnusable.transform.SetParent(FortuneContainer, false);
			// The title stays hidden until FilterFortuneList finds dimmed Fortunes.
			_fortuneTitleUnusable.SetActive(false);
		}

		for(int i = 0; i < PokerIQLogic.Instance.FortuneModel.Fortunes.Count; i++)
		{
			// FortunePrefab was deactivated in Init, so each clone starts inactive and has to be
			// activated explicitly.
			GameObject fortuneObject = GameObject.Instantiate(FortunePrefab) as GameObject;
			fortuneObject.name = PokerIQLogic.Instance.FortuneModel.Fortunes[i].assetname;
			fortuneObject.transform.SetParent(FortuneContainer, false);
			fortuneObject.SetActive(true);
			// Placeholder init with count 0 and usable true; FilterFortuneList re-inits each
			// visible item with real values.
			fortuneObject.GetComponent<UseFortunePrefab>().Init(this, PokerIQLogic.Instance.FortuneModel.Fortunes[i].id, PokerIQLogic.Instance.FortuneModel.Fortunes[i].name, PokerIQLogic.Instance.FortuneModel.Fortunes[i].chipvalue, 0, _fortuneChipLimit, _callChipLimit, true);
			_fortuneListObjects.Add(PokerIQLogic.Instance.FortuneModel.Fortunes[i].id, fortuneObject);
			Debug.Log("UseFortuneUIController::PopulateFortuneList: added Fortune '" + PokerIQLogic.Instance.FortuneModel.Fortunes[i].name + "' (id: " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].id + ")");
		}
	}

	private void HandleOwnFortunesUpdated()
	{
		// Own Fortunes can arrive before the full list; this retries every 2 seconds until the
		// list is non-empty. Invoke finds the method by name, so renaming it breaks the retry.
		if(PokerIQLogic.Instance.FortuneModel.Fortunes.Count == 0)
		{
			Debug.Log("UseFortuneUIController::HandleOwnFortunesUpdated: player's own Fortunes were updated before full list of Fortunes was provided! Trying again in 2 seconds");
			Invoke("HandleOwnFortunesUpdated", 2.0f);
		}
		else
		{
			FilterFortuneList();
		}
	}

	private void FilterFortuneList()
	{
		Debug.Log("UseFortuneUIController::FilterFortuneList: filtering player's bet / call Fortune list");

		_notShownFortunes.Clear();
		_dimmedFortunes.Clear();
		_shownFortunes.Clear();

		// Rules: no entry in the player's dictionary or count 0 means hidden; count 1 or chipvalue
		// above _fortuneChipLimit means dimmed; anything else is shown. Example: with a limit of
		// 2500, count 3 and value 500 is shown, while count 3 and value 3000 is dimmed.
		for(short i = 0; i < PokerIQLogic.Instance.FortuneModel.Fortunes.Count; i++)
		{
			int playerCountForFortune;
			bool exists = PokerIQLogic.Instance.PlayerModel.OwnFortunesDictionary.TryGetValue(PokerIQLogic.Instance.FortuneModel.Fortunes[i].id, out playerCountForFortune);
			if(exists == false)
			{
				Debug.Log("UseFortuneUIController::FilterFortuneList: FortuneModel.Fortunes contains Fortune '" + PokerIQLogic.Instance.FortuneModel.Fortunes[i].name + "' (id " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].id + "), but PlayerModel.OwnFortunesDictionary does not have a match for it! Ignoring");
				_notShownFortunes.Add(PokerIQLogic.Instance.FortuneModel.Fortunes[i]);
			}
			else
			{
				// player has the Fortune

				if(playerCountForFortune == 0)
				{
					Debug.Log("UseFortuneUIController::FilterFortuneList: Fortune '" + PokerIQLogic.Instance.FortuneModel.Fortunes[i].name + "' (id " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].id + ") will not be shown in drawer, player does not have it yet");
					_notShownFortunes.Add(PokerIQLogic.Instance.FortuneModel.Fortunes[i]);
				}
				else if(playerCountForFortune == 1 || PokerIQLogic.Instance.FortuneModel.Fortunes[i].chipvalue > _fortuneChipLimit)
				{
					Debug.Log("UseFortuneUIController::FilterFortuneList: Fortune '" + PokerIQLogic.Instance.FortuneModel.Fortunes[i].name + "' (id " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].id + ") will be shown dimmed in drawer (count: " + playerCountForFortune + " (min. 2 needed), value: " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].chipvalue + " (chip limit " + _fortuneChipLimit + "))");
					_dimmedFortunes.Add(PokerIQLogic.Instance.FortuneModel.Fortunes[i]);
				}
				else
				{
					Debug.Log("UseFortuneUIController::FilterFortuneList: Fortune '" + PokerIQLogic.Instance.FortuneModel.Fortunes[i].name + "' (id " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].id + ") can be used for betting (count: " + playerCountForFortune + " (min. 2 needed), value: " + PokerIQLogic.Instance.FortuneModel.Fortunes[i].chipvalue + " (chip limit " + _fortuneChipLimit + "))");
					_shownFortunes.Add(PokerIQLogic.Instance.FortuneModel.Fortunes[i]);
				}
			}
		}

		for(short i = 0; i < _shownFortunes.Count; i++)
		{
			// The lookup cannot miss here, because only Fortunes found in the dictionary reach the
			// shown list.
			int countForFortune = PokerIQLogic.Instance.PlayerModel.OwnFortunesDictionary[_shownFortunes[i].id];
			_fortuneListObjects[_shownFortunes[i].id].gameObject.SetActive(true);
			// Calling SetAsLastSibling in loop order puts shown items first; hidden items keep
			// their place but are inactive.
			_fortuneListObjects[_shownFortunes[i].id].transform.SetAsLastSibling();
			// Passes the owned count minus one, so owning 3 passes 2.
			_fortuneListObjects[_shownFortunes[i].id].GetComponent<UseFortunePrefab>().Init(this, _shownFortunes[i].id, _shownFortunes[i].name, _shownFortunes[i].chipvalue, countForFortune - 1, _fortuneChipLimit, _callChipLimit, true);
			Debug.Log("UseFortuneUIController::FilterFortuneList: Showing Fortune '" + _shownFortunes[i].name + "' (id " + _shownFortunes[i].id + "')");
		}

		// The title is shown only when at least one Fortune is dimmed, and it is placed after all
		// shown items.
		_fortuneTitleUnusable.SetActive(_dimmedFortunes.Count > 0);
		_fortuneTitleUnusable.transform.SetAsLastSibling();

		for(short i = 0; i < _dimmedFortunes.Count; i++)
		{
			int countForFortune = PokerIQLogic.Instance.PlayerModel.OwnFortunesDictionary[_dimmedFortunes[i].id];
			_fortuneListObjects[_dimmedFortunes[i].id].gameObject.SetActive(true);
			_fortuneListObjects[_dimmedFortunes[i].id].transform.SetAsLastSibling();
			// Same init as for shown items, except the final argument is false.
			_fortuneListObjects[_dimmedFortunes[i].id].GetComponent<UseFortunePrefab>().Init(this, _dimmedFortunes[i].id, _dimmedFortunes[i].name, _dimmedFortunes[i].chipvalue, countForFortune - 1, _fortuneChipLimit, _callChipLimit, false);
			Debug.Log("UseFortuneUIController::FilterFortuneList: Dimming Fortune '" + _dimmedFortunes[i].name + "' (id " + _dimmedFortunes[i].id + "')");
		}

		for(short i = 0; i < _notShownFortunes.Count; i++)
		{
			_fortuneListObjects[_notShownFortunes[i].id].gameObject.SetActive(false);
			Debug.Log("UseFortuneUIController::FilterFortuneList: Hiding Fortune '" + _notShownFortunes[i].name + "' (id " + _notShownFortunes[i].id + "')");
		}
	}

	///////

	private void UpdateSelectedFortuneValue(int aID, int aCount, long aValue)
	{
		// Zero selected shows the "Select up to" limit text; otherwise the text shows the selected
		// value against the limit.
		if(aCount == 0)
		{
			MaxFortuneValueField.text = "Select up to " + PokerMisc.FormatChipAmountWithDollarSign((float)_fortuneChipLimit);
		}
		else
		{
			MaxFortuneValueField.text = PokerMisc.FormatChipAmountWithDollarSign((float)aValue) + " / " + PokerMisc.FormatChipAmountWithDollarSign((float)_fortuneChipLimit) + " selected";
		}

		Debug.Log("Fortune ID " + aID + ": " + aCount + " selected, with total selected value of " + aValue + " out of max " + _fortuneChipLimit + " chips");
	}

	private void OnDestroy()
	{
		// Removing a handler that is no longer attached is harmless, which covers
		// HandleFortunesUpdated after its first run.
		PokerIQLogic.Instance.FortuneModel.ChangedEvent -= HandleFortunesUpdated;
		PokerIQLogic.Instance.PlayerModel.OwnFortunesUpdated -= HandleOwnFortunesUpdated;
		FortuneSelected -= UpdateSelectedFortuneValue;
	}

	////////

	private void Init()
	{
		// The drawer is this object's RectTransform; it must be set before ChangeDrawerHeight
		// runs.
		_fortuneDrawer = GetComponent<RectTransform>();

		ChangeDrawerHeight(_drawerClosedHeight);
		FortunePrefab.SetActive(false);
		// Random.Range with ints excludes the maximum, so the values are 2500 to 4500 and 1000 to
		// 1500, in steps of 500.
		SetFortuneChipLimits(UnityEngine.Random.Range(5,10) * 500, UnityEngine.Random.Range(2,4) * 500);
		// Shows whatever _fortuneChipLimit holds at this point.
		MaxFortuneValueField.text = "Select up to " + PokerMisc.FormatChipAmountWithDollarSign((float)_fortuneChipLimit);

		// Liten for list being available
		PokerIQLogic.Instance.FortuneModel.ChangedEvent += HandleFortunesUpdated;
		// After own Fortunes are updated, show correct list
		PokerIQLogic.Instance.PlayerModel.OwnFortunesUpdated += HandleOwnFortunesUpdated;
		// Any invocation of FortuneSelected now refreshes the value text.
		FortuneSelected += UpdateSelectedFortuneValue;
	}
}
