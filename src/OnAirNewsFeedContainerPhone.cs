/*
 * Runs a phone news carousel. Whenever the own messages in the players model change, it rebuilds a
 * list without big-picture messages and cycles their headlines through a shared holder. Invoke
 * timers drive the rotation. Each tick alternates between showing a headline and hiding the
 * holder, and the index advances every second tick. Tapping the button opens that message's dialog
 * and toggles the carousel.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class OnAirNewsFeedContainerPhone : MonoBehaviour {
	public Animator CarouselOnAirMessageHolderAnimator;
	public Animator OnAirMessageChangerAnimator;
	
	/// <summary>
	/// Mirrors the carousel animator's show flag; it is flipped only by ToggleCarouselShowing.
	/// </summary>
	public bool CarouselShowing;
	
	
	/// <summary>
	/// Rotation phase: true after a tick that showed a headline, so the next tick hides the holder.
	/// </summary>
	public bool ChangeMessage;
	public OnAirNewsFeedContentPhone OnAirMessageHolder;
	
	public Canvas OnAirMobileCanvas;
	
	private List<OnAirMessage> _OnAirMessagesList;
	private List<OnAirMessage> _SortedOnAirMessageList = new List<OnAirMessage>();
	
	
	private int round ;
	private int messageToShow;

	// Use this for initialization
	public void Start () {		
		round = 0;
		messageToShow = 0;
		
		CarouselShowing = false;
				
		// Replaces any animator assigned in the inspector with the holder's own.
		OnAirMessageChangerAnimator = OnAirMessageHolder.GetComponent<Animator>();
		
		OnAirMobileCanvas.worldCamera = GameObject.FindWithTag("UICamera").GetComponent<Camera>();
		
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandlePlayersModelChangedEvent;
	}
	
	void OnDestroy() {
		PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandlePlayersModelChangedEvent;
	}
	
	void HandlePlayersModelChangedEvent(IQ.PlayersModel.KeyType changedKey) {
		if(changedKey != IQ.PlayersModel.KeyType.ownMessages) {
			return;
		}
		
		SetOnAirMessages();
	}
		
	void SetOnAirMessages(){
		_OnAirMessagesList = new List<OnAirMessage>();
		_SortedOnAirMessageList = new List<OnAirMessage>();
		
		// Refreshes the model's message list before reading it.
		PokerIQLogic.Instance.PlayerModel.SetOwnOnAirMessages ();
		_OnAirMessagesList = PokerIQLogic.Instance.PlayerModel.GetOwnMessages ();
				
		bool onAirButtonRequired = false;
		
		for(int i = 0; i < _OnAirMessagesList.Count; i++){
			// Big-picture messages are left out of the rotation.
			if(_OnAirMessagesList[i].message_type != OnAirMessage.MessageTypes.bigpicture){
				_SortedOnAirMessageList.Add(_OnAirMessagesList[i]);
			}
			
			// An invite-to-play message forces the carousel open if it is hidden.
			if(_OnAirMessagesList[i].message_type == OnAirMessage.MessageTypes.userinvitetoplay){
				onAirButtonRequired = true;
			}
		}
		
		if(!CarouselShowing){
			if(onAirButtonRequired){
				ToggleCarouselShowing();
			}
		}else{
			// If the carousel is already showing, the rotation restarts so its indexes match the
			// new list.
			StopMessageRotation();
			StartMessageRotation();
		}
	}
	
	public void ToggleCarouselShowing(){
		CarouselShowing = !CarouselShowing;
		
		// Stops first, so toggling never leaves two timers running.
		StopMessageRotation();
			
		if(CarouselShowing){
			StartMessageRotation();
		}
		
		CarouselOnAirMessageHolderAnimator.SetBool("show", CarouselShowing);
	}
	
	private void StartMessageRotation(){
		ChangeMessage = false;
		
		round = 0;
		messageToShow = 0;
		
		// An empty list shows a fixed title with the button hidden.
		if(_SortedOnAirMessageList.Count == 0){
			OnAirMessageHolder.ShowButton.gameObject.SetActive(false);
			
			OnAirMessageHolder.Title.text = "THANKS FOR PLAYING!";
			OnAirMessageChangerAnimator.SetBool("show", true);
		}else if(_SortedOnAirMessageList.Count == 1){
			// A single message is drawn once, with no repeating timer.
			Invoke("ChangeOnAirMessage", 0f);
		}else{
			// Several messages tick every 3 seconds, starting at once.
			InvokeRepeating("ChangeOnAirMessage", 0f, 3f);
		}
	}
	
	private void StopMessageRotation(){
		CancelInvoke("ChangeOnAirMessage");
	}
	
	public void ChangeOnAirMessage(){
		OnAirMessageHolder.ShowButton.gameObject.SetActive(true);
			
		// Trace with 2 messages: tick 1 shows message 0. Tick 2 advances to 1 and hides. Tick 3
		// shows 1. Tick 4 overflows to index 2, resets to 0 and hides. Tick 5 shows 0 again.
		round++;
		
		if(round %2 == 0)
		{
			messageToShow++;
		}
		
		if(messageToShow > _SortedOnAirMessageList.Count -1)
		{
			round = 0;
			messageToShow = 0;
		}
		
		// Title and click target change only on show ticks; with one message, every call sets
		// them.
		if(!ChangeMessage || _SortedOnAirMessageList.Count == 1)
		{
			OnAirMessageHolder.Title.text = _SortedOnAirMessageList[messageToShow].headline.ToUpper();
			OnAirMessageHolder.ShowButton.onClick.RemoveAllListeners();
			OnAirMessageHolder.ShowButton.onClick.AddListener(()=>{ShowOnAirDialog(_SortedOnAirMessageList[messageToShow]);});
		}
		
		ChangeMessage = !ChangeMessage;
		
		// With a single message the holder stays shown.
		OnAirMessageChangerAnimator.SetBool("show", (ChangeMessage || _SortedOnAirMessageList.Count == 1));
	}
	
	public void ShowOnAirDialog(OnAirMessage aOnAirMessage) {
		OnAirBaseDialogPhone.SetOnAirMessageData(aOnAirMessage);
		DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.OnAirBase, null);
		// Toggles the carousel, which closes it when it was open.
		ToggleCarouselShowing();
	}
}
