/*
 * Runs a rotating carousel of On Air messages in the left sidebar, drawing each message with a
 * card made from a prefab chosen by its lower-cased type. Messages sit in bundles: bundle 0 is the
 * live rotation, whose head is shown next, and later bundles queue newly arrived server messages
 * and client-side fortune-info messages. Each ShowNextMessage call moves at most one queued
 * message into bundle 0 by priority, retires or recycles the current card, and shows the head of
 * bundle 0. Update counts the timer down and fires the rotation, while sidebar and detail-view
 * handlers set or zero that timer. Init must run first, as it builds the prefab map and subscribes
 * every handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SELRANEX;

public class SidebarOnAirCarousel : SidebarDetailView
{
	[Header("On Air templates")]
	public GameObject UserGotFortuneItemPrefab;
	public GameObject GlobalFortuneItemPrefab;
	public GameObject FriendPodiumPositionPrefab;
	public GameObject CityPodiumPositionPrefab;
	public GameObject CountryPodiumPositionPrefab;
	public GameObject GlobalPodiumPositionPrefab;
	public GameObject BigPicturePrefab;
	public GameObject UserInviteToPlayPrefab;

	[Header("Client-Side Fortune Info template")]
	public GameObject FortuneInfoPrefab;

	[Header("UI Elements")]
	public Image TimerBar;
	public RectTransform TimerBarFill;
	public RectTransform MessageContainer;

	[Header("Settings")]
	public float RotationDelay = 5.0f;

	/// <summary>
	/// Keyed by lower-case type. Several suffixed podium types share one prefab.
	/// </summary>
	private Dictionary<string, GameObject> _onAirMessagePrefabs = new Dictionary<string, GameObject>();
    
	/// <summary>
	/// Built once by InitClientSideMessages. While it is non-empty it is never rebuilt, so its copy
	/// is queued as a bundle at most once.
	/// </summary>
	private List<OnAirMessage> _fortuneInfoContent = new List<OnAirMessage>();
	/// <summary>
	/// Index 0 is the live rotation, and its element 0 is the next message shown. Indices 1 and up
	/// are queues waiting for InjectMessageToRotation.
	/// </summary>
	private List<List<OnAirMessage>> _onAirMessageBundles = new List<List<OnAirMessage>>();

	/// <summary>
	/// Seconds left before the next rotation. A value of 0 or below stops Update's countdown, so
	/// handlers pause rotation by zeroing it.
	/// </summary>
	private float _rotationTimer;
	private Vector2 _contentPrefabStartPosition = Vector2.zero;

	/// <summary>
	/// After a rotation the hidden card becomes previous, and the old previous becomes next, the
	/// candidate for reuse.
	/// </summary>
	private SidebarOnAirCarouselContent _previousMessageContent;
	private SidebarOnAirCarouselContent _currentMessageContent;
	private SidebarOnAirCarouselContent _nextMessageContent;

	/// <summary>
	/// True when an invite arrived while the left sidebar was already open. OnAirJoinTableClicked
	/// closes the sidebar only when this is false, that is, when the sidebar was opened for the
	/// invite.
	/// </summary>
	private bool _onAirWasShowingOnInviteMessage = false;
	/// <summary>
	/// Set while the fortune detail view is open.
	/// </summary>
	private bool _contentBlocked = false;
	/// <summary>
	/// ShowNextMessage does nothing until this is set.
	/// </summary>
	private bool _contentAvailable = false;
	/// <summary>
	/// Set once any card has been shown. Until then, opening the sidebar shows the first card
	/// immediately.
	/// </summary>
	private bool _contentVisible = false;
	private bool _rotatingMessages = false;
	private bool _rotatingMessagesPrev = false;
	//to inject messages after init
    private bool _injectingMessages=false;

	//Returns true if there are at least two messages total in the rotation
	private bool _moreThanOneMessageAvailable
	{
		get {
			// Counts queued bundles too. For example, one message in bundle 0 and one in bundle 1
			// gives 2, which is true.
			int count = 0;
			for(int i=0; i<_onAirMessageBundles.Count; i++)
			{
				count += _onAirMessageBundles[i].Count;
			}
			return (count > 1);
		}
	}

	void Update()
	{
		// Does nothing while paused, meaning the timer is at or below 0, or while rotation is off.
		if(_rotationTimer <= 0 || !_rotatingMessages)
		{
			return;
		}

		_rotationTimer -= Time.deltaTime;

		// A current card that has fully faded while a previous card exists is replaced at once,
		// without a slide.
		if(_currentMessageContent.MessageFadeGroup.alpha == 0 && _previousMessageContent != null)
		{
			ShowNextMessage(true);
		}
        // The fill is elapsed time over RotationDelay, capped at 1. With a delay of 5, a timer of
        // 2.5 gives 0.5. After a resume, a timer of 5.5 gives -0.1 for the first half second.
        TimerBar.fillAmount=Mathf.Min(1,(1-_rotationTimer/RotationDelay));
		if(_rotationTimer > 0)
		{
			return;
		}
		// The bar is forced full before rotating, since the last frame's value can fall short of
		// 1.
		TimerBar.fillAmount=1;
		ShowNextMessage();
	}

	public void MouseOverMessage()
	{
	}

	public void MouseOutsideMessage()
	{
	}

	//next message in the queue
	public void NextMessageClicked()
    {
        
    }

	public void PreviousMessageClicked()
    {
        
    }

	//user clicked invite to play button
	public void OnAirJoinTableClicked()
	{
		// Moves past the invite card at once, without a slide.
		ShowNextMessage(true);
		if(!_onAirWasShowingOnInviteMessage)
		{
			UIEventManager.Instance.RequestSidebarOpenClose( SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT );
		}
	}

	//DROP IN HANDLERS
	private void HandleFortuneDetailViewOpenCloseEvent(SidebarDetailOpenStates aOpenState)
	{
		// Opening the detail view pauses rotation. Closing it resumes rotation with half a second
		// of extra delay, but only while the left sidebar shows (LEFT or BOTH).
		_contentBlocked = (aOpenState == SidebarDetailOpenStates.OPEN);
		if(_contentBlocked)
		{
			//blocked, don't rotate
			_rotationTimer = 0.0f;
		}
		else if( SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
		{
			//not blocked any more, left sidebar open, do rotation
			_rotationTimer = RotationDelay  + 0.5f;
		}
	}

	/// <summary>
	/// Goes by the controller's current open state, not by aAction or aSide.
	/// </summary>
	private void HandleSidebarOpenCloseEvent(SidebarUIController.SidebarOpenActions aAction, SidebarUIController.SidebarOpenStates aSide)
	{
		// The left sidebar is hidden, so rotation pauses.
		if(SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.NONE)
		{
			_rotationTimer = 0.0f;
			return;
		}

		//populate the client-side info table if it's empty
		if(_fortuneInfoContent.Count == 0)
		{
			// Client-side messages need the own user, so they may stay empty here and be retried
			// on a later open.
			InitClientSideMessages();
			
			if(_fortuneInfoContent.Count > 0)
			{
				// A copy is queued as an injection bundle, so rotation edits never touch
				// _fortuneInfoContent.
				_onAirMessageBundles.Add(new List<OnAirMessage>(_fortuneInfoContent));
				_injectingMessages = true;
				_rotatingMessages = true;
				_contentAvailable = true;
				_rotatingMessages = true;
            
				if(_onAirMessageBundles.Count >1)
				{
					_injectingMessages = true;
				}
			}
		}
		
		
		// On the first open that has content, a card is shown in place. Otherwise the timer
		// restarts only if it was stopped and there is something to rotate to.
		if(_contentAvailable && !_contentVisible)
		{
			ShowNextMessage(true);
		}
		else if(_moreThanOneMessageAvailable && _rotationTimer == 0)
		{
			_rotationTimer = RotationDelay  + 0.5f;
		}
	}

	/// <summary>
	/// Mirrors left-sidebar visibility into SidebarDetailOpenState. Hiding releases the
	/// FortuneViewer requests under "OnAir". Showing asks the current card to show its fortune
	/// model when it carries a fortune id above 0.
	/// </summary>
	private void HandleSidebarOpenStateChangedEvent(SidebarUIController.SidebarOpenStates aSidebarOpenState)
	{
		if(SidebarDetailOpenState == SidebarDetailOpenStates.OPEN && (aSidebarOpenState == SidebarUIController.SidebarOpenStates.NONE || aSidebarOpenState == SidebarUIController.SidebarOpenStates.RIGHT))
		{
			SidebarDetailOpenState = SidebarDetailOpenStates.CLOSED;
			FortuneViewer.Instance.ReleaseRequests("OnAir");
		}
		else if(SidebarDetailOpenState == SidebarDetailOpenStates.CLOSED && (aSidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT || aSidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH))
		{
			SidebarDetailOpenState = SidebarDetailOpenStates.OPEN;

			if(_currentMessageContent == null)
			{
				//nothing to do
				return;
			}

			//if sidebar is opening to this fortune's model, show the model
			if(_currentMessageContent.OnAirMessage != null && _currentMessageContent.FortuneID > 0)
			{
				_currentMessageContent.ShowFortuneModel();
			}
		}
	}

	private void HandleFortunesChanged()
	{
		// Unsubscribes first, so this runs only on the first fortune-model change after Init.
		PokerIQLogic.Instance.FortuneModel.ChangedEvent -= HandleFortunesChanged;

		//if PlayerModel doesn't have any local On Air info yet, copy it over from IQFront's playersModel
		if(PokerIQLogic.Instance.IQFront.playersModel.GetOwnMessages().Count > 0 && !PokerIQLogic.Instance.PlayerModel.HasOnAirMessages)
		{
			// PlayerModel is seeded from IQFront's own messages only when it holds none.
			PokerIQLogic.Instance.PlayerModel.SetOwnOnAirMessages();
		}

		HandleOnAirMessagesUpdated();

		// Updates come through the players model from here on. OnDestroy removes this
		// subscription.
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandleOwnMessagesUpdated;
	}

	private void HandleOwnMessagesUpdated(IQ.PlayersModel.KeyType aChangedKey)
	{
		// Only changes to the own-messages key matter here.
		if(aChangedKey != IQ.PlayersModel.KeyType.ownMessages)
		{
			return;
		}
		HandleOnAirMessagesUpdated();
	}

	private void HandleOnAirMessagesUpdated()
	{
		// An empty list leaves bundles and flags untouched.
		if(PokerIQLogic.Instance.PlayerModel.GetOwnMessages().Count == 0)
		{
			SELRANEX.Debug.LogWarningFormat("SidebarOnAirCarousel::HandleOnAirMessagesUpdated: No On Air messages available at this time");
			return;
		}

		//create/update the message content bundles
		//bundle[0] is the ongoing rotating bundle
		if(_onAirMessageBundles.Count == 0)
		{
			// The first update puts every own message into the live rotation.
			_onAirMessageBundles.Add(new List<OnAirMessage>());
			foreach(OnAirMessage m in PokerIQLogic.Instance.PlayerModel.GetOwnMessages())
			{
				_onAirMessageBundles[0].Add(m);
			}
		}
		else
		{
			//create a new bundle containing only the On Air messages not in currently playing bundle
			_onAirMessageBundles.Add(new List<OnAirMessage>());
			// Later updates queue only the ids missing from bundle 0. For example, own ids {3,7,9}
			// with bundle 0 holding {3,7} queue {9}.
			for(int i=0; i < PokerIQLogic.Instance.PlayerModel.GetOwnMessages().Count; i++)
			{
				bool messageIncluded = false;
				for(int j=0; j < _onAirMessageBundles[0].Count; j++)
				{
					if(PokerIQLogic.Instance.PlayerModel.GetOwnMessages()[i].message_id == _onAirMessageBundles[0][j].message_id)
					{
						messageIncluded = true;
					}
				}
				if(!messageIncluded)
				{
					_onAirMessageBundles[_onAirMessageBundles.Count-1].Add(PokerIQLogic.Instance.PlayerModel.GetOwnMessages()[i]);
				}
			}

			// When nothing is new, the empty bundle is dropped and the rest of the method,
			// including the invite check, is skipped.
			if(_onAirMessageBundles[_onAirMessageBundles.Count-1].Count == 0)
			{
				//no new messages,  
				SELRANEX.Debug.LogWarningFormat("SidebarOnAirCarousel::HandleOnAirMessagesUpdated: On Air message update contained only messages we're already showing; skipping.");
				_onAirMessageBundles.RemoveAt(_onAirMessageBundles.Count-1);
				return;
			}
		}

		// The first content makes the carousel available. Rotation runs only if more than one
		// message exists in total, and a card is shown only if the left sidebar is visible.
		if(!_contentAvailable && _onAirMessageBundles[0].Count > 0)
		{
			SELRANEX.Debug.LogWarningFormat("SidebarOnAirCarousel::HandleOnAirMessagesUpdated: {0} new On Air message(s) added into rotation list.", _onAirMessageBundles[0].Count);
			_contentAvailable = true;
			_rotatingMessages = _moreThanOneMessageAvailable;

			if(SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.LEFT || SidebarUIController.SidebarOpenState == SidebarUIController.SidebarOpenStates.BOTH)
			{
				ShowNextMessage();
			}
		}
		else if(_onAirMessageBundles.Count > 0)
		{
			SELRANEX.Debug.LogWarningFormat("SidebarOnAirCarousel::HandleOnAirMessagesUpdated: {0} new On Air message(s) added into injection list {1}, will be introduced gradually.", _onAirMessageBundles[_onAirMessageBundles.Count-1].Count, _onAirMessageBundles.Count-1);
			// New messages enter gradually, one per rotation, through InjectMessageToRotation.
			_injectingMessages = true;
			_rotatingMessages = true;
		}

		// Client-side info is queued as its own bundle once the own user is known.
		if(_fortuneInfoContent.Count==0)
		{
			//inject client-side info messages
			InitClientSideMessages();
			if(_fortuneInfoContent.Count > 0)
			{
				_onAirMessageBundles.Add(new List<OnAirMessage>(_fortuneInfoContent));
				_injectingMessages = true;
				_rotatingMessages = true;
			}
		}

		//need to see if any new Userinvitetoplay messages were added, so that we can automatically show them if the left sidebar is closed
		foreach(OnAirMessage m in PokerIQLogic.Instance.PlayerModel.GetOwnMessages())
		{
			// Only the first invite message in the list is acted on, because every path below ends
			// the loop.
			if(m.message_type != OnAirMessage.MessageTypes.userinvitetoplay)
			{
				continue;
			}

			// When the left sidebar is hidden, it is opened for the invite, and the carousel jumps
			// forward unless it already shows an invite card.
			if(SidebarUIController.SidebarOpenState != SidebarUIController.SidebarOpenStates.LEFT && SidebarUIController.SidebarOpenState != SidebarUIController.SidebarOpenStates.BOTH)
			{
				_onAirWasShowingOnInviteMessage = false;
				UIEventManager.Instance.RequestSidebarOpenClose( SidebarUIController.SidebarOpenActions.OPEN, SidebarUIController.SidebarOpenStates.LEFT );

				if(_currentMessageContent != null && _currentMessageContent.OnAirMessage.message_type != OnAirMessage.MessageTypes.userinvitetoplay)
				{
					ShowNextMessage(true);
				}
			}
			else
			{
				// When the sidebar is already open, an invite card on screen is left alone.
				// Otherwise the carousel advances with a slide.
				_onAirWasShowingOnInviteMessage = true;

				if(_currentMessageContent != null && _currentMessageContent.OnAirMessage.message_type == OnAirMessage.MessageTypes.userinvitetoplay)
				{
					break;
				}
				ShowNextMessage();
			}
			break;
		}
	}

	//wipes the current ongoing message, shows next message in the rotation
	//aImmediate:  don't do slide animation to show new message content, just set it in place instantly
	private void ShowNextMessage(bool aImmediate = false)
	{
		if(!_contentAvailable)
		{
			return;
		}

		if(_injectingMessages)
		{
			// Runs before the next message is picked, so a queued message can be shown at once
			// when it outranks the head.
			InjectMessageToRotation();
		}

		//clean up existing active message
		if(_currentMessageContent != null && _moreThanOneMessageAvailable)
		{
			//if fortuneinfo or bigpic, move content message to bottom of the rotation
			if(_currentMessageContent.OnAirMessage.type == "clientsidefortuneinfo" || _currentMessageContent.OnAirMessage.type == "bigpicture")
			{
				// Fortune-info and big-picture messages repeat by cycling to the end of bundle 0.
				// All other types are reported read and removed from every bundle and from
				// PlayerModel.
				MoveMessageToEndOfRotation(_currentMessageContent.OnAirMessage.message_id);
			}
			else
			{
				PokerIQLogic.Instance.CommonController.OnAirMessageRead(_currentMessageContent.OnAirMessage.message_id);
				
				//not repeatable, remove it from the rotation
				RemoveMessageFromRotation(_currentMessageContent.OnAirMessage.message_id);
			}

			// Hides the current card, then shifts the three card slots.
			_currentMessageContent.HideMessage();
			
			_nextMessageContent = _previousMessageContent;
			_previousMessageContent = _currentMessageContent;
			_currentMessageContent = null;
		}
		else if(_currentMessageContent != null)
		{
			// A lone message stays on screen; a non-repeatable one is only marked read.
			if(_currentMessageContent.OnAirMessage.type != "clientsidefortuneinfo" && _currentMessageContent.OnAirMessage.type != "bigpicture")
			{
				// A lone card stays on screen and the timer is not restarted here, so rotation
				// stops.
				PokerIQLogic.Instance.CommonController.OnAirMessageRead(_currentMessageContent.OnAirMessage.message_id);
			}
			return;
		}


		//show new active message
		OnAirMessage message = _onAirMessageBundles[0][0];
		
		// A card is recycled only when the old previous card has the same type. It moves to the
		// last sibling so that it draws over the fading card.
		if(_nextMessageContent != null && message.type == _nextMessageContent.OnAirMessage.type)
		{
			_currentMessageContent = _nextMessageContent;
			_nextMessageContent = null;

			_currentMessageContent.transform.SetAsLastSibling();
			_currentMessageContent.Init(message);
			_currentMessageContent.ShowMessage(aImmediate);
			_contentVisible = true;
		}
		else
		{
			//new message is of a different type than what was queued, destroy queued content and make a new one
			if(_nextMessageContent != null)
			{
				// Any other waiting card is destroyed rather than kept.
				Destroy(_nextMessageContent.gameObject);
			}

			GameObject prefab = null;
			// Lookup uses the lower-case type. With no prefab, an error is logged and nothing is
			// shown.
			_onAirMessagePrefabs.TryGetValue(message.type.ToLower(), out prefab);
			if(prefab != null)
			{
				//set start position and size delta prior to setting parent, as setting parent triggers an automatic anchoredPosition and sizeDelta calculation
				GameObject newContainer = GameObject.Instantiate(prefab);
				RectTransform containerRT = newContainer.GetComponent<RectTransform>();
				_currentMessageContent = newContainer.GetComponent<SidebarOnAirCarouselContent>();

				// Width comes from SidebarOpenShift and height from the prefab.
				Vector2 sizeDelta = new Vector2(SidebarUIController.SidebarOpenShift, containerRT.sizeDelta.y);

				newContainer.name = "On Air Message "+message.message_id;
				// With worldPositionStays false, the prefab's local values are kept under
				// MessageContainer.
				newContainer.transform.SetParent(MessageContainer, false);

				newContainer.transform.localPosition = _contentPrefabStartPosition;
				containerRT.sizeDelta = sizeDelta;

				_currentMessageContent.Init(message);
				_currentMessageContent.ShowMessage(aImmediate);
				_contentVisible = true;
			}
			else
			{
				SELRANEX.Debug.LogErrorFormat("SidebarOnAirCarousel::ShowNextMessage: No On Air message content prefab was found for message type '{0}'!", message.type.ToLower());
				return;
			}
		}

		//if there was more than one message available, start the rotation timer
		if(_moreThanOneMessageAvailable)
		{
			// The countdown restarts only when there is another message to rotate to.
			_rotationTimer = RotationDelay;
		}
	}

	private void MoveMessageToEndOfRotation(int aMessageID)
	{
		if(_onAirMessageBundles.Count == 0 || _onAirMessageBundles[0].Count == 0)
		{
			return;
		}

		//are we moving the first message in the bundle? This is the usual case
		int found = 0;
		// The usual case is the head of bundle 0, because that is what ShowNextMessage showed.
		if(aMessageID != _onAirMessageBundles[0][found].message_id)
		{
			for(int i=0; i < _onAirMessageBundles[0].Count; i++)
			{
				if(aMessageID == _onAirMessageBundles[0][i].message_id)
				{
					found = i;
					break;
				}
			}

			//"not found"
			if(found == 0)
			{
				return;
			}
		}

		// Appending first keeps index found valid. For example, [A,B,C] moving A becomes
		// [A,B,C,A], then [B,C,A].
		_onAirMessageBundles[0].Add(_onAirMessageBundles[0][found]);
		_onAirMessageBundles[0].RemoveAt(found);
	}

	private bool RemoveMessageFromRotation(int aMessageID)
	{
		if(_onAirMessageBundles.Count == 0 || _onAirMessageBundles[0].Count == 0)
		{
			return false;
		}

		bool found = false;
		// Searches every bundle, queued ones included.
		for(int i=0; i < _onAirMessageBundles.Count; i++)
		{
			for(int j=0; j < _onAirMessageBundles[i].Count; j++)
			{
				if(aMessageID == _onAirMessageBundles[i][j].message_id)
				{
					_onAirMessageBundles[i].RemoveAt(j);
					found = true;
				}
			}
		}

		// The message is removed from PlayerModel even when it was in no bundle.
		PokerIQLogic.Instance.PlayerModel.RemoveOwnOnAirMessage(aMessageID);
		
		if(!found)
		{
			UnityEngine.Debug.LogWarningFormat("SidebarOnAirCarousel::RemoveMessageFromRotation: On Air message with ID {0} was requested to be removed from rotation, but could not be found!", aMessageID);
		}
		return found;
	}

	//returns true if something was injected
	private bool InjectMessageToRotation()
	{
		
		OnAirMessage aMsg = new OnAirMessage();
		// The -1 sentinel lets any priority of 0 or more win. A strict > keeps the earliest bundle
		// and index among equal priorities.
		int currentPriority=-1;
		int bundle=-1,index=-1;
		//grab first message from injection table with the highest priority value
		for(int  b=1; b<_onAirMessageBundles.Count;b++)
		{
			for(int i=0;i<_onAirMessageBundles[b].Count;++i)
			{
				if(_onAirMessageBundles[b][i].priority>currentPriority)
				{
					currentPriority = _onAirMessageBundles[b][i].priority;
					aMsg = _onAirMessageBundles[b][i];
					bundle = b;
					index = i;
				}
			}
		}
		//insert the message into the rotation table by priority
		if(currentPriority>=0)
		{
			// Inserts before the first lower priority, or appends at the last index. For example,
			// with [5,3,3], injecting 4 gives [5,4,3,3] and injecting 2 gives [5,3,3,2].
			for(int i=0; i<_onAirMessageBundles[0].Count;i++)
			{
				if(currentPriority > _onAirMessageBundles[0][i].priority || i==_onAirMessageBundles[0].Count-1)
				{
					if(i==_onAirMessageBundles[0].Count-1)
					{
						_onAirMessageBundles[0].Add(aMsg);
					}
					else
					{
						_onAirMessageBundles[0].Insert(i,aMsg);
					}
					//remove from injection table
					_onAirMessageBundles[bundle].RemoveAt(index);
					break;
				}
			}
			//remove consumed queue
			if(_onAirMessageBundles[1].Count==0)
			{
				// Only bundle 1 is dropped when empty. Injecting stops once no queue remains.
				_onAirMessageBundles.RemoveAt(1);
				if(_onAirMessageBundles.Count<=1)
				{
					
					_injectingMessages = false;
				}
			}
			return true;
		}
		else
		{
			// No queued message has a priority of 0 or more, so injecting stops.
			_injectingMessages = false;
		}
		return false;
	}

	public override void Init()
	{
		SELRANEX.Debug.Log("SidebarOnAirCarousel::Init");

		_animationFlip = -1.0f;

		//set proper prefab start position
		_contentPrefabStartPosition.x = SidebarUIController.SidebarOpenShift;

		//core init call
		base.Init();

		//make a map of On Air message content prefabs, for easy lookup
		_onAirMessagePrefabs.Add("clientsidefortuneinfo", FortuneInfoPrefab);
		// Dictionary.Add throws on a duplicate key, so Init can run only once per instance.
		_onAirMessagePrefabs.Add("usergotfortuneitem", UserGotFortuneItemPrefab);
		_onAirMessagePrefabs.Add("globalfortuneitem", GlobalFortuneItemPrefab);
		_onAirMessagePrefabs.Add("friendpodiumposition", FriendPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("friendpodiumposition1", FriendPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("friendpodiumposition2", FriendPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("friendpodiumposition3", FriendPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("citypodiumposition", CityPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("countrypodiumposition", CountryPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("countrypodiumposition1", CountryPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("countrypodiumposition2", CountryPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("countrypodiumposition3", CountryPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("globalpodiumposition", GlobalPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("globalpodiumposition1", GlobalPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("globalpodiumposition2", GlobalPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("globalpodiumposition3", GlobalPodiumPositionPrefab);
		_onAirMessagePrefabs.Add("bigpicture", BigPicturePrefab);
		_onAirMessagePrefabs.Add("userinvitetoplay", UserInviteToPlayPrefab);
		
		gameObject.SetActive(true);
		gameObject.GetComponent<RectTransform>().localPosition = Vector2.zero;

		
		// The fortune-model event starts the message chain. The three UI events drive pausing and
		// showing.
		PokerIQLogic.Instance.FortuneModel.ChangedEvent += HandleFortunesChanged;
		UIEventManager.Instance.OnSidebarOpenCloseRequest += HandleSidebarOpenCloseEvent;
		UIEventManager.Instance.OnSidebarOpenCloseChanging += HandleSidebarOpenStateChangedEvent;
		UIEventManager.Instance.OnFortuneDetailViewOpenCloseEvent += HandleFortuneDetailViewOpenCloseEvent;
	}

	private void InitClientSideMessages()
	{
		//if we already have client-side info messages, or we don't yet have own player model from server, don't re-populate client-side info
		if(_fortuneInfoContent.Count > 0 || PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser()==null)
		{
			// Skipped when the messages are already built or the own user is not yet known.
			return;
		}

		// Reads FortuneIDs from the prefab asset itself. It makes one message per id, with
		// message_id equal to the list index (three ids give 0, 1, 2) and priority 0, so the
		// messages are injectable.
		SidebarOnAirCarouselContentFortuneInfo fortuneInfo = FortuneInfoPrefab.GetComponent<SidebarOnAirCarouselContentFortuneInfo>();
		if(fortuneInfo != null)
		{
			for(int i=0; i < fortuneInfo.FortuneIDs.Count; i++)
			{
				OnAirMessage msg = new OnAirMessage();
				msg.message_id = i;
				msg.type = "clientsidefortuneinfo";
				msg.priority=0;
				msg.player = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser();
				msg.UserID = msg.player.id;

				msg.FortuneID = fortuneInfo.FortuneIDs[i];

				_fortuneInfoContent.Add(msg);
			}
		}
	}

	void OnDestroy()
	{
		// Removes every subscription Init and HandleFortunesChanged added, except the one-shot
		// fortune-model handler.
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandleOwnMessagesUpdated;

		UIEventManager.Instance.OnSidebarOpenCloseRequest -= HandleSidebarOpenCloseEvent;
		UIEventManager.Instance.OnSidebarOpenCloseChanging -= HandleSidebarOpenStateChangedEvent;
		UIEventManager.Instance.OnFortuneDetailViewOpenCloseEvent -= HandleFortuneDetailViewOpenCloseEvent;
	}
}
