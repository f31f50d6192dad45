/*
 * Drives a slide-up drawer that lists the local player's consumables, emoticons (first as
 * categories, then per category) and wearables, fills it with tiles taken from a prefab pool, and
 * passes picks on through callbacks or GameController. Init, run from Start, builds the pools,
 * fixes _selectedList to GridList, works out the open and closed Y targets and subscribes to model
 * events; OnDestroy unsubscribes. ShowContent is the entry point from category buttons: it gates
 * by spectating and turn, records _currentContent, rebuilds the tiles through RemoveOldContent and
 * a Show method, then opens the drawer. _drawerContent holds the item tiles of the current view so
 * that lock and availability updates can reach them.
 */
using System;
using System.Collections.Generic;
using SRF;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameNavigationDrawer : MonoBehaviour
{
    /// <summary>
    /// Drawer content categories; NONE is the value of _currentContent before any category has been
    /// shown.
    /// </summary>
    public enum ContentTypes
    {
        CONSUMABLE,
        EMOTICON,
        WEARABLE,
        
        NONE
    }
    
    [Header("Settings")]
    public bool PrintDebug = true;
    /// <summary>
    /// One sprite per emoticon category. The index of each entry is the ID its category tile gets
    /// in ShowEmoticonCategories, so the first entry (ID 0) shows every emoticon unfiltered. The
    /// count also sizes the category pool.
    /// </summary>
    public List<Sprite> EmoticonCategoryIcons = new List<Sprite>();

    [Header("References")]
    public EmoticonList EmoticonList;
    public RectTransform DrawerRect;
    public RectTransform ScrollableList;
    public RectTransform PaginatedList;
    public RectTransform GridList;
    public GameObject DividerPrefab;
    public GameObject ConsumablePrefab;
    public GameObject EmoticonPrefab;
    public GameObject EmoticonCategoryPrefab;
    public GameObject WearablePrefab;
    public GameObject NoWearablePrefab;
    /// <summary>
    /// Invoked by SelectConsumable with the picked ID; when it is unset, the pick is ignored and no
    /// lock or progress indicator appears.
    /// </summary>
    public Action<int> OnConsumableSelected;
    /// <summary>
    /// Invoked by SelectEmoticon after the drawer starts closing; may be null.
    /// </summary>
    public Action<int> OnEmoticonSelected;
    
    [Header("UI Elements")]
    public Button ButtonConsumables;
    
    public Button ButtonEmoticons;
    
    public Button ButtonWearables;
    
    public Button ButtonPrev;
    
    public Button ButtonNext;
    
    public Button ButtonBack;
    
    [Header("Consumable Elements")]
    public GameObject ConsumablePurchaseInProgress;
    
    /// <summary>
    /// The list the drawer slides and fills with emoticon tiles. Init sets it to GridList, and
    /// PageButtonClicked pages only when it is PaginatedList.
    /// </summary>
    private Transform _selectedList = null;
    /// <summary>
    /// Lets ChangePageTo cancel a page scroll that is still running; _paginatedListAnimating is
    /// cleared by PageUpdateCleanUp when the tween completes.
    /// </summary>
    private LTDescr _paginatedListTween = null;
    private bool _paginatedListAnimating = false;
    private GridLayoutGroup _paginatedListGroup = null;
    private Vector2 _paginatedListPosition = Vector2.zero;
    /// <summary>
    /// Zero-based page index, clamped by ChangePageTo.
    /// </summary>
    private int _paginatedPage = 0;
    /// <summary>
    /// ItemID of the first tile on the current page, captured before a sidebar change so that
    /// ConfigurePaginatedList can jump back to the page holding it; -1 means none.
    /// </summary>
    private int _firstListItemID = -1;
    private ContentTypes _currentContent = ContentTypes.NONE;
    /// <summary>
    /// -1 means the category overview; any other value makes ShowContent reopen that category.
    /// </summary>
    private int _currentEmoticonCategoryID = -1;
    private Vector2 _navigationBottomLeftCorner = new Vector2(0f, 0f);
    /// <summary>
    /// Distance from the closed to the open Y on phones; Init takes 110 off for other devices.
    /// </summary>
    private float _drawerYShift = 590f;
    /// <summary>
    /// Item tiles of the current view, without dividers or category tiles; emptied by
    /// RemoveOldContent.
    /// </summary>
    private List<Transform> _drawerContent = new List<Transform>();

    /// <summary>
    /// Keys into PrefabPool; RemoveOldContent must release each tile under the same key it was
    /// taken with.
    /// </summary>
    private const string DIVIDER_PREFABKEY = "dividerprefab";
    private const string CONSUMABLE_PREFABKEY = "consumableprefab";
    private const string EMOTICON_PREFABKEY = "emoticonprefab";
    private const string EMOTICON_CATEGORY_PREFABKEY = "emoticoncategoryprefab";
    private const string WEARABLE_PREFABKEY = "wearableprefab";
    
    [HideInInspector]
    public bool DrawerOpen = false;
    
    /// <summary>
    /// Target anchored Y values, computed once in Init from the list's starting position.
    /// </summary>
    private float _drawerOpenY = 0;
    private float _drawerClosedY = 0;

    private void Start()
    {
        Init();
    }

    public void EmoticonCategoriesClicked()
    {
        ShowEmoticonCategories();
    }
    
    /// <summary>
    /// aDir gives the direction of the step; ChangePage clamps larger values to a single page.
    /// </summary>
    public void PageButtonClicked(int aDir)
    {
        if (_selectedList != PaginatedList)
        {
            return;
        }
        
        ChangePage(aDir);
    }

    /// <summary>
    /// Tiles per grid row, and so per page: 10 on non-phone devices, 24 on phones. Also the count
    /// above which ShowEmoticons enables the paging buttons.
    /// </summary>
    private int ListItemsPerPage()
    {
        return MasterUIController.Device != MasterUIController.Devices.PHONE ? 10 : 24;
    }

    /// <summary>
    /// Tween completion callback; lets the next page change skip the cancel.
    /// </summary>
    private void PageUpdateCleanUp()
    {
        _paginatedListAnimating = false;
    }

    /// <summary>
    /// Pressing the button of the category already open closes the drawer instead. Spectators may
    /// open only emoticons, and consumables are refused during the player's own turn; both refusals
    /// also close an open drawer. Example: with the drawer open on WEARABLE, a spectator taps
    /// CONSUMABLE, so the drawer closes and _currentContent stays WEARABLE.
    /// </summary>
    public void ShowContent(GameNavigationDrawerButton aButtonConfig)
    {
        ContentTypes tContentType = aButtonConfig.Category;
        
        if (PrintDebug)
        {
            Debug.Log("GameNavigationDrawer::ShowContent: " + tContentType);
        }

        if (DrawerOpen && _currentContent == tContentType)
        {
            if (PrintDebug)
            {
                Debug.Log("GameNavigationDrawer::ShowContent: Already showing this content; closing drawer");
            }
            CloseDrawer();
            return;
        }

        if (PokerIQLogic.Instance.GameModel.IsSpectating && tContentType != ContentTypes.EMOTICON)
        {
            if (PrintDebug)
            {
                Debug.Log("GameNavigationDrawer::ShowContent: Player is spectating and is not allowed to view content category " + tContentType);
            }
            CloseDrawer();
            return;
        }
        
        if (PokerIQLogic.Instance.RoundModel.OwnTurn && tContentType == ContentTypes.CONSUMABLE)
        {
            if (PrintDebug)
            {
                Debug.Log("GameNavigationDrawer::ShowContent: It is player's turn; viewing this content is not allowed");
            }
            CloseDrawer();
            return;
        }
        
        // Set only after the gates pass, so a refused request leaves the previous category
        // recorded.
        _currentContent = tContentType;
        
        // Unsubscribing first means repeated consumable openings never stack handlers; only the
        // consumable branch subscribes again.
        PokerIQLogic.Instance.GameModel.PlayerChipsUpdatedEvent -= HandlePlayerChipsUpdatedEventForConsumables;
        
        switch (_currentContent)
        {
            case ContentTypes.CONSUMABLE:
                PokerIQLogic.Instance.GameModel.PlayerChipsUpdatedEvent += HandlePlayerChipsUpdatedEventForConsumables;
                ShowConsumables();
                break;
            case ContentTypes.EMOTICON:
                // Reopens the emoticon category the player last chose, or the category overview if
                // none is remembered.
                if (_currentEmoticonCategoryID < 0)
                {
                    ShowEmoticonCategories();
                }
                else
                {
                    SelectEmoticonCategory(_currentEmoticonCategoryID);
                }
                break;
            case ContentTypes.WEARABLE:
                ShowWearables();
                break;
        }
        
        // When the player switches categories while the drawer is open, it stays in place and only
        // its content changes.
        if (!DrawerOpen)
        {
            OpenDrawer();
        }
    }
    
    /// <summary>
    /// The loop count comes from the player's own consumables, while IDs are read at the same index
    /// from the FortuneModel catalogue list.
    /// </summary>
    private void ShowConsumables()
    {
        if (PrintDebug)
        {
            Debug.Log("GameNavigationDrawer::ShowConsumables: consumables count " + PokerIQLogic.Instance.FortuneModel.GetConsumableItems().Count);
        }
        
        RemoveOldContent();
        
        for (int i = 0; i < PokerIQLogic.Instance.PlayerModel.OwnConsumableItems(true).Count; i++)
        {
            int tConsumableID = PokerIQLogic.Instance.FortuneModel.GetConsumableItems()[i].id;
            string tAssetName = PokerIQLogic.Instance.FortuneModel.GetConsumableByID(tConsumableID).assetname;

            // Looks for Consumables/<asset>/<asset>Thumbnail in Resources; an item without it gets
            // no tile and no divider.
            if (Resources.Load("Consumables/" + tAssetName + "/" + tAssetName + "Thumbnail") == null)
            {
                continue;
            }
            
            GameObject tConsumableItem = PrefabPool.Instance.GetFromPoolAndParent(CONSUMABLE_PREFABKEY, ScrollableList.gameObject);
            
            tConsumableItem.GetComponent<DrawerListItem>().Init(tConsumableID, tAssetName, this);
            
            // A divider follows every tile except the one at the last index; e.g. with 3 owned
            // items, dividers follow indices 0 and 1.
            if (i < PokerIQLogic.Instance.PlayerModel.OwnConsumableItems(true).Count-1)
            {
                PrefabPool.Instance.GetFromPoolAndParent(DIVIDER_PREFABKEY, ScrollableList.gameObject);
            }
            
            // Only item tiles are tracked, so lock and price checks never touch dividers.
            _drawerContent.Add(tConsumableItem.transform);
        }
    }
    
    /// <summary>
    /// Called with a consumable ID. Passes it to OnConsumableSelected, locks every consumable tile
    /// and shows the progress indicator, then waits for PlayerConsumeEvent or ConsumeFailedEvent.
    /// Either one leads to ConsumeEventCleanup, which removes both handlers, unlocks the tiles and
    /// hides the indicator.
    /// </summary>
    public void SelectConsumable(int aConsumableID)
    {
        if (OnConsumableSelected == null) { return; }
        
        OnConsumableSelected(aConsumableID);
        LockConsumables(true);
        ConsumablePurchaseInProgress.SetActive(true);
        // Handlers are attached per request and detached again in ConsumeEventCleanup.
        PokerIQLogic.Instance.GameModel.PlayerConsumeEvent += HandlePlayerConsumeEvent;
        PokerIQLogic.Instance.GameController.ConsumeFailedEvent += HandlePlayerConsumeFailedEvent;
    }

    private void HandlePlayerConsumeEvent(int aItemID, IList<Player> aAffectedPlayers, Player aConsumingPlayer)
    {
        // Consume events from other players are ignored; the lock stays until the local player's
        // own consume arrives.
        if (aConsumingPlayer.id != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
        {
            return;
        }
        
        ConsumeEventCleanup();
    }

    private void HandlePlayerConsumeFailedEvent(string aReason)
    {
        Debug.LogWarning("GameNavigationDrawer::HandlePlayerConsumeFailedEvent: Attempt to use a consumable failed: '" + aReason + "'");
        ConsumeEventCleanup();
    }

    private void ConsumeEventCleanup()
    {
        PokerIQLogic.Instance.GameModel.PlayerConsumeEvent -= HandlePlayerConsumeEvent;
        PokerIQLogic.Instance.GameController.ConsumeFailedEvent -= HandlePlayerConsumeFailedEvent;
        LockConsumables(false);
        ConsumablePurchaseInProgress.SetActive(false);
    }

    /// <summary>
    /// Only tracked tiles that carry a DrawerListConsumable component are affected.
    /// </summary>
    private void LockConsumables(bool aLock)
    {
        foreach (Transform tTransform in _drawerContent)
        {
            if (tTransform.GetComponent<DrawerListConsumable>() != null)
            {
                tTransform.GetComponent<DrawerListConsumable>().LockConsumable(aLock);
            }
        }
    }

    /// <summary>
    /// Fires for every seat. Only the local player's new chip total is passed on, so that each
    /// consumable tile can check whether it is still affordable.
    /// </summary>
    private void HandlePlayerChipsUpdatedEventForConsumables(int aIndex, long aAmount)
    {
        if (PokerIQLogic.Instance.GameModel.Players[aIndex].id != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
        {
            return;
        }
        
        for (int i = 0; i < _drawerContent.Count; i++)
        {
            DrawerListConsumable tConsumable = _drawerContent[i].GetComponent<DrawerListConsumable>();
            
            if (tConsumable != null)
            {
                tConsumable.CheckAvailabilityByPrice(aAmount);
            }
        }
    }
    
    /// <summary>
    /// Scrolls to page 0, forgets the chosen category and disables Back and paging, then fills
    /// _selectedList with one pooled tile per icon. Category tiles are not added to _drawerContent.
    /// </summary>
    private void ShowEmoticonCategories()
    {
        ChangePageTo(0);
        
        _currentEmoticonCategoryID = -1;
        
        ButtonBack.interactable = false;
        ButtonPrev.interactable = false;
        ButtonNext.interactable = false;

        RemoveOldContent();
        
        for (int i = 0; i < EmoticonCategoryIcons.Count; i++)
        {
            GameObject tCategoryItem = PrefabPool.Instance.GetFromPoolAndParent(EMOTICON_CATEGORY_PREFABKEY, _selectedList.gameObject);
            tCategoryItem.GetComponent<DrawerListEmoticonCategory>().Init(i, EmoticonCategoryIcons[i], this);
        }
    }

    /// <summary>
    /// Remembers the category so ShowContent can reopen it, and enables Back for the return to the
    /// overview. Paging starts off; ShowEmoticons turns it on when there are more tiles than fit on
    /// one page.
    /// </summary>
    public void SelectEmoticonCategory(int aEmoticonCategoryID)
    {
        _currentEmoticonCategoryID = aEmoticonCategoryID;
        
        ButtonBack.interactable = true;
        ButtonPrev.interactable = false;
        ButtonNext.interactable = false;
        
        ShowEmoticons(aEmoticonCategoryID);
    }
    
    /// <summary>
    /// Clears the list and adds one tile per owned emoticon in the category; j counts the tiles
    /// actually created.
    /// </summary>
    private void ShowEmoticons(int aEmoticonCategoryID)
    {
        if (PrintDebug)
        {
            Debug.Log("GameNavigationDrawer::ShowEmoticons: emoticon count " + PokerIQLogic.Instance.FortuneModel.GetEmoticonItems().Count);
        }
        
        RemoveOldContent();

        int j = 0;
        
        for (int i = 0; i < PokerIQLogic.Instance.PlayerModel.OwnEmoticonItems(true).Count; i++)
        {
            // Category 0 lets every item through; any other ID keeps only the items whose
            // catalogue category matches.
            if (aEmoticonCategoryID != 0 && PokerIQLogic.Instance.FortuneModel.GetEmoticonItems()[i].category != aEmoticonCategoryID)
            {
                continue;
            }
            
            int tEmoticonID = PokerIQLogic.Instance.FortuneModel.GetEmoticonItems()[i].id;
            string tAssetName = PokerIQLogic.Instance.FortuneModel.GetEmoticonByID(tEmoticonID).assetname;
            Sprite tThumbnail = EmoticonList.GetThumbnailByAsset(tAssetName);

            // Emoticons without a thumbnail in EmoticonList get no tile and are not counted.
            if (tThumbnail == null)
            {
                continue;
            }

            j += 1;
            
            GameObject tEmoticonItem = PrefabPool.Instance.GetFromPoolAndParent(EMOTICON_PREFABKEY, _selectedList.gameObject);
            
            tEmoticonItem.GetComponent<DrawerListItem>().Init(tEmoticonID, tThumbnail, this);
            
            // Dividers are added only in the ScrollableList layout; a grid gets none.
            if (i < PokerIQLogic.Instance.PlayerModel.OwnEmoticonItems(true).Count - 1 && _selectedList == ScrollableList)
            {
                PrefabPool.Instance.GetFromPoolAndParent(DIVIDER_PREFABKEY, _selectedList.gameObject);
            }
            
            _drawerContent.Add(tEmoticonItem.transform);
        }

        // Example: on a phone (24 per page), 30 matching emoticons enable Prev and Next, while
        // exactly 24 leave them disabled.
        if (j > ListItemsPerPage())
        {
            ButtonPrev.interactable = true;
            ButtonNext.interactable = true;
        }
    }
    
    /// <summary>
    /// Closes the drawer even when no listener is set.
    /// </summary>
    public void SelectEmoticon(int aEmoticonID)
    {
        CloseDrawer();
        
        if (OnEmoticonSelected == null) { return; }
        
        OnEmoticonSelected(aEmoticonID);
    }
    
    /// <summary>
    /// The "no wearable" tile comes first. It is instantiated rather than pooled and is not tracked
    /// in _drawerContent.
    /// </summary>
    private void ShowWearables()
    {
        if (PrintDebug)
        {
            Debug.Log("GameNavigationDrawer::ShowWearables: wearable count " + PokerIQLogic.Instance.FortuneModel.GetWearableItems().Count);
        }
        
        RemoveOldContent();

        GameObject tNoWearabledItem = Instantiate(NoWearablePrefab);
        tNoWearabledItem.transform.SetParent(ScrollableList, false);
        tNoWearabledItem.GetComponent<RectTransform>().sizeDelta = Vector3.one;
        tNoWearabledItem.GetComponent<DrawerListNoWearable>().Init(this);
        
        for (int i = 0; i < PokerIQLogic.Instance.PlayerModel.OwnWearableItems(true).Count; i++)
        {
            // A divider goes in before every index, including ones later skipped for a missing
            // thumbnail.
            PrefabPool.Instance.GetFromPoolAndParent(DIVIDER_PREFABKEY, ScrollableList.gameObject);
            
            int tWearableID = PokerIQLogic.Instance.FortuneModel.GetWearableItems()[i].id;
            string tAssetName = PokerIQLogic.Instance.FortuneModel.GetWearableByID(tWearableID).assetname;

            if (Resources.Load("Wearables/" + tAssetName + "/" + tAssetName + "Thumbnail") == null)
            {
                continue;
            }
            
            GameObject tWearabledItem = PrefabPool.Instance.GetFromPoolAndParent(WEARABLE_PREFABKEY, ScrollableList.gameObject);
            
            tWearabledItem.GetComponent<DrawerListItem>().Init(tWearableID, tAssetName, this);
            
            _drawerContent.Add(tWearabledItem.transform);
        }
    }
    
    /// <summary>
    /// Closes the drawer, then sends the choice through GameController.Wear without waiting for a
    /// result.
    /// </summary>
    public void SelectWearable(int aWearableID)
    {
        if (PrintDebug)
        {
            Debug.LogFormat("GameNavigationDrawer::SelectWearable; requesting wearable ID {0} from server", aWearableID);
        }
        
        CloseDrawer();
        
        PokerIQLogic.Instance.GameController.Wear(aWearableID);
    }

    private void Handle(int aIndex, int aAmount)
    {
        if (PokerIQLogic.Instance.GameModel.Players[aIndex].id != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id)
        {
            return;
        }
        
        for (int i = 0; i < _drawerContent.Count; i++)
        {
            DrawerListConsumable tConsumable = _drawerContent[i].GetComponent<DrawerListConsumable>();
            
            if (tConsumable != null)
            {
                tConsumable.CheckAvailabilityByPrice(aAmount);
            }
        }
    }
    
    /// <summary>
    /// Example: aDir 5 becomes 1 and moves one page forward; 0 does nothing.
    /// </summary>
    private void ChangePage(int aDir)
    {
        aDir = Mathf.Clamp(aDir, -1, 1);
        
        if (aDir == 0) { return; }
        
        ChangePageTo(_paginatedPage + aDir);
    }

    /// <summary>
    /// Pages are grid rows. The last page index is ceil(children / constraintCount) - 1, but never
    /// below 0; e.g. 25 tiles at 24 per row give pages 0 to 1, so a request for page 3 lands on 1.
    /// The target Y is 60 plus one row height (cell height plus vertical spacing) per page.
    /// </summary>
    private void ChangePageTo(int aPage)
    {
        int tMaxPages = Mathf.Max(Mathf.CeilToInt((float)_selectedList.childCount / (float)_paginatedListGroup.constraintCount) - 1, 0);
        _paginatedPage = Mathf.Clamp(aPage, 0, tMaxPages);

        _paginatedListPosition = PaginatedList.localPosition;
        _paginatedListPosition.y = 60 + _paginatedPage * (_paginatedListGroup.cellSize.y + _paginatedListGroup.spacing.y);
        
        // Cancels a scroll still in progress so that the new tween does not compete with it.
        if (_paginatedListAnimating)
        {
            LeanTween.cancel(PaginatedList.gameObject, _paginatedListTween.id);
        }
        
        _paginatedListAnimating = true;
        int tID = LeanTween.moveLocalY(PaginatedList.gameObject, _paginatedListPosition.y, 0.5f).setEase(LeanTweenType.easeOutQuint).id;
        // The description is looked up by ID so that the completion callback can clear
        // _paginatedListAnimating.
        _paginatedListTween = LeanTween.description(tID);
        
        if (_paginatedListTween != null)
        {
            _paginatedListTween.setOnComplete(PageUpdateCleanUp);
        }
    }

    /// <summary>
    /// Empties _selectedList. Each child goes back to the pool that matches its component (dividers
    /// are matched by GameObject name), anything else is destroyed, and then the tracked tiles are
    /// forgotten. The loop runs over a snapshot of the children, which stays fixed whatever the
    /// pool does with each released object.
    /// </summary>
    private void RemoveOldContent()
    {
        if (PrintDebug)
        {
            Debug.Log("GameNavigationDrawer::RemoveOldContent");
        }
        
        List<Transform> tCopiedTransforms = new List<Transform>(_selectedList.GetChildren());
        
        foreach (Transform tTransform in tCopiedTransforms)
        {
            if (tTransform.GetComponent<DrawerListEmoticon>() != null)
            {
                PrefabPool.Instance.ReleaseToPool(EMOTICON_PREFABKEY, tTransform.gameObject);
            }
            else if (tTransform.GetComponent<DrawerListConsumable>() != null)
            {
                // Unlocks a consumable before pooling it so that it is not reused still locked.
                tTransform.GetComponent<DrawerListConsumable>().LockConsumable(false);
                PrefabPool.Instance.ReleaseToPool(CONSUMABLE_PREFABKEY, tTransform.gameObject);
            }
            else if (tTransform.GetComponent<DrawerListWearable>() != null)
            {
                PrefabPool.Instance.ReleaseToPool(WEARABLE_PREFABKEY, tTransform.gameObject);
            }
            else if (tTransform.gameObject.name == "DrawerListDivider")
            {
                PrefabPool.Instance.ReleaseToPool(DIVIDER_PREFABKEY, tTransform.gameObject);
            }
            else
            {
                // Objects with none of these components and a different name are destroyed rather
                // than pooled.
                Destroy(tTransform.gameObject);
            }
        }
        
        _drawerContent.Clear();
    }

    public void ToggleDrawer()
    {
        if (DrawerOpen)
        {
            CloseDrawer();
        }
        else
        {
            OpenDrawer();
        }
    }
    
    /// <summary>
    /// Cancels any tween on _selectedList, then eases it to _drawerOpenY over half a second.
    /// </summary>
    public void OpenDrawer()
    {
        if (DrawerOpen) { return; }
        
        DrawerOpen = true;
        
        LeanTween.cancel(_selectedList.gameObject);
        LeanTween.moveLocalY(_selectedList.gameObject, _drawerOpenY, 0.5f).setEase(LeanTweenType.easeOutQuint);
    }

    /// <summary>
    /// Also drops the chip-update subscription, which is only needed while consumables are shown;
    /// ShowContent adds it back.
    /// </summary>
    public void CloseDrawer()
    {
        if (!DrawerOpen) { return; }
        
        PokerIQLogic.Instance.GameModel.PlayerChipsUpdatedEvent -= HandlePlayerChipsUpdatedEventForConsumables;
        
        DrawerOpen = false;
        
        LeanTween.cancel(_selectedList.gameObject);
        LeanTween.moveLocalY(_selectedList.gameObject, _drawerClosedY, 0.5f).setEase(LeanTweenType.easeOutQuint);
    }
    
    /// <summary>
    /// Moves only the bottom edge of the list's rect by replacing offsetMin.y and keeping the left
    /// offset.
    /// </summary>
    private void MoveNavigationBottomEdge(float aCoordinateY)
    {
        _navigationBottomLeftCorner = ((RectTransform)_selectedList).offsetMin;
        _navigationBottomLeftCorner.y = aCoordinateY;
        ((RectTransform)_selectedList).offsetMin = _navigationBottomLeftCorner;
    }

    /// <summary>
    /// Captures the ItemID of the first tile on the current page (child index page × tiles per
    /// row). It then runs a 0.5 s value tween that calls ConfigurePaginatedList on every update,
    /// keeping that tile's page in view while the layout changes.
    /// </summary>
    private void HandleSidebarOpenCloseEvent(SidebarUIController.SidebarOpenActions aAction, SidebarUIController.SidebarOpenStates aSide)
    {
        if (PaginatedList.childCount > 0)
        {
            Debug.LogError("Trying to find new item ID at index " + _paginatedPage * _paginatedListGroup.constraintCount);
            _firstListItemID = PaginatedList.GetChild(_paginatedPage * _paginatedListGroup.constraintCount).GetComponent<DrawerListItem>().ItemID;
            Debug.LogError("New item ID to focus on is " + _firstListItemID + " (" + PokerIQLogic.Instance.FortuneModel.GetEmoticonByID(_firstListItemID).name + ")");
        }
        
        LeanTween.cancel(gameObject);
        LeanTween.value(gameObject, SidebarAdjustment, 0f, 1f, 0.5f).setEase(LeanTweenType.easeOutQuint);
    }

    /// <summary>
    /// The tween value is ignored; each update re-applies the row size and the page position.
    /// </summary>
    private void SidebarAdjustment(float aValue)
    {
        ConfigurePaginatedList();
    }

    /// <summary>
    /// Runs on inventory changes and once from Init. Hides the emoticon button when the catalogue
    /// has no emoticons. If the drawer is open, it closes when the shown category has become empty;
    /// otherwise each tile of that type re-checks ownership.
    /// </summary>
    private void HandleVanitiesChangedEvent()
    {
        if (PrintDebug)
        {
            Debug.Log("GameNavigationDrawer::HandleVanitiesChangedEvent: " + PokerIQLogic.Instance.FortuneModel.GetConsumableItems().Count + " consumables, " + PokerIQLogic.Instance.FortuneModel.GetEmoticonItems().Count + " emoticons, " + PokerIQLogic.Instance.FortuneModel.GetWearableItems().Count + " wearables available");
        }

        ButtonEmoticons.gameObject.SetActive(PokerIQLogic.Instance.FortuneModel.GetEmoticonItems().Count > 0 ? true : false);
        
        if (!DrawerOpen) { return; }
        
        if (_currentContent == ContentTypes.CONSUMABLE)
        {
            if (PokerIQLogic.Instance.FortuneModel.GetConsumableItems().Count == 0)
            {
                CloseDrawer();
                return;
            }
            
            for (int i = 0; i < _drawerContent.Count; i++)
            {
                if (_drawerContent[i].GetComponent<DrawerListConsumable>() != null)
                {
                    _drawerContent[i].GetComponent<DrawerListConsumable>().CheckAvailabilityByOwnership();   
                }
            }
        }
        else if (_currentContent == ContentTypes.EMOTICON)
        {
            if (PokerIQLogic.Instance.FortuneModel.GetEmoticonItems().Count == 0)
            {
                CloseDrawer();
                return;
            }
            
            for (int i = 0; i < _drawerContent.Count; i++)
            {
                if (_drawerContent[i].GetComponent<DrawerListEmoticon>() != null)
                {
                    _selectedList.GetChild(i).GetComponent<DrawerListEmoticon>().CheckAvailabilityByOwnership();   
                }
            }
        }
        else if (_currentContent == ContentTypes.WEARABLE)
        {
            if (PokerIQLogic.Instance.FortuneModel.GetWearableItems().Count == 0)
            {
                CloseDrawer();
                return;
            }
            
            for (int i = 0; i < _drawerContent.Count; i++)
            {
                if (_drawerContent[i].GetComponent<DrawerListWearable>() != null)
                {
                    _drawerContent[i].GetComponent<DrawerListWearable>().CheckAvailabilityByOwnership();   
                }
            }
        }
    }
    
    /// <summary>
    /// Disables the consumables button during the player's own turn and closes an open consumable
    /// drawer, matching the gate in ShowContent.
    /// </summary>
    private void HandleOwnTurnChangedEvent()
    {
        ButtonConsumables.interactable = !PokerIQLogic.Instance.RoundModel.OwnTurn;

        if (PokerIQLogic.Instance.RoundModel.OwnTurn && _currentContent == ContentTypes.CONSUMABLE)
        {
            CloseDrawer();
        }
    }
    
    private void HandleSitEvent(int aIndex, long aChips)
    {
    }
    
    /// <summary>
    /// Standing up closes the drawer, whatever it shows.
    /// </summary>
    private void HandleStandEvent(int aIndex, Player aPlayer)
    {
        CloseDrawer();
    }

    /// <summary>
    /// Sets tiles per row for the device. Then, if an item was captured in _firstListItemID, it
    /// jumps without animation to the page holding it; if no child matches, page 0 is used.
    /// </summary>
    private void ConfigurePaginatedList()
    {
        _paginatedListGroup.constraintCount = ListItemsPerPage();

        if (_firstListItemID < 0)
        {
            return;    
        }
        
        int tItemIndex = 0;
        
        for (int i = 0; i < PaginatedList.childCount; i++)
        {
            if (PaginatedList.GetChild(i).GetComponent<DrawerListItem>().ItemID == _firstListItemID)
            {
                tItemIndex = i;
                break;
            }
        }
        
        // Integer division already floors; e.g. child 30 at 24 per row is page 1, giving Y = 60 +
        // one row height.
        int tPage = Mathf.FloorToInt(tItemIndex / _paginatedListGroup.constraintCount);
        _paginatedListPosition = PaginatedList.localPosition;
        _paginatedListPosition.y = 60 + tPage * (_paginatedListGroup.cellSize.y + _paginatedListGroup.spacing.y);
        PaginatedList.localPosition = _paginatedListPosition;
    }
    
    /// <summary>
    /// Detaches the handlers that Init and the consumable flow attach to the models.
    /// </summary>
    private void OnDestroy()
    {
        // fortune events
        PokerIQLogic.Instance.PlayerModel.OwnVanityItemsUpdated -= HandleVanitiesChangedEvent;
        
        // table events
        PokerIQLogic.Instance.RoundModel.OwnTurnChangedEvent -= HandleOwnTurnChangedEvent;
        PokerIQLogic.Instance.GameModel.SitDownSuccessEvent -= HandleSitEvent;
        PokerIQLogic.Instance.GameModel.YouStandUpEvent -= HandleStandEvent;
        PokerIQLogic.Instance.GameModel.PlayerConsumeEvent -= HandlePlayerConsumeEvent;
        PokerIQLogic.Instance.GameModel.PlayerChipsUpdatedEvent -= HandlePlayerChipsUpdatedEventForConsumables;
    }

    /// <summary>
    /// Pools start small: 20 emoticon tiles, one per category icon, and two each of dividers,
    /// consumables and wearables.
    /// </summary>
    private void Init()
    {
        // Let's create some pools (idea from http://wiki.unity3d.com/index.php/Prefab_pool)
        PrefabPool.Instance.CreatePool(EMOTICON_PREFABKEY, EmoticonPrefab, 20);
        PrefabPool.Instance.CreatePool(EMOTICON_CATEGORY_PREFABKEY, EmoticonCategoryPrefab, EmoticonCategoryIcons.Count);
        // The lists of consumables and wearables, and their dividers, take their tiles from pools too.
        PrefabPool.Instance.CreatePool(DIVIDER_PREFABKEY, DividerPrefab, 2);
        PrefabPool.Instance.CreatePool(CONSUMABLE_PREFABKEY, ConsumablePrefab, 2);
        PrefabPool.Instance.CreatePool(WEARABLE_PREFABKEY, WearablePrefab, 2);
        
        // Store some compomemts
        _paginatedListGroup = PaginatedList.GetComponent<GridLayoutGroup>();
        // Fixes the emoticon layout to the grid, so ShowEmoticons adds no dividers and the page
        // buttons do nothing.
        _selectedList = GridList;
        
        ButtonPrev.interactable = false;
        ButtonNext.interactable = false;
        ButtonBack.interactable = false;

        if (_selectedList == PaginatedList)
        {
            ConfigurePaginatedList();
        }

        // Closed Y is the list's starting anchored Y. Open Y is 590 above it on phones and 480
        // above it elsewhere.
        _drawerClosedY = ((RectTransform)_selectedList).anchoredPosition.y;
        _drawerOpenY = _drawerClosedY + _drawerYShift;
        
        if (MasterUIController.Device != MasterUIController.Devices.PHONE)
        {
            _drawerOpenY -= 110f;
        }
        
        PokerIQLogic.Instance.PlayerModel.OwnVanityItemsUpdated += HandleVanitiesChangedEvent;
        // Called once directly so that the emoticon button matches the current catalogue before
        // any update arrives.
        HandleVanitiesChangedEvent();
        
        PokerIQLogic.Instance.RoundModel.OwnTurnChangedEvent += HandleOwnTurnChangedEvent;
        PokerIQLogic.Instance.GameModel.SitDownSuccessEvent += HandleSitEvent;
        PokerIQLogic.Instance.GameModel.YouStandUpEvent += HandleStandEvent;
    }
}
