/*
 * Lists poker tables for the selected location in easy, medium and hard columns, built as
 * TableInfo rows from the lobby model. Init subscribes to chip and table events, shows the
 * player's chips and portrait, sets the location from the parameters and fills the lists; table
 * events then rebuild all lists. The location arrows cycle through the player's locations, and
 * rows call back to keep at most one non-public privacy choice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using System;

public class TableBrowserDialog : AbstractPokerDialog
{
    private const bool SHOW_FULL_TABLES = true;
    private const bool SHOW_SPECTATOR_TABLES = true;

    [Header("Settings")]
    public bool PrintDebug;

    [Header("References")]
    public GameObject TableInfoPrefab;

    [Header("UI Elements")]
    public Image PlayerPortrait;
    public WealthStatusFrame WealthFrame;
    public TextMeshProUGUI Title;
    public Text ChipAmount;
    public RectTransform EasyTablesListContent;
    public RectTransform MediumTablesListContent;
    public RectTransform HardTablesListContent;

    /// <summary>
    /// Index into LobbyModel.PlayerLocations; -1 until Init finds the location or an arrow press
    /// sets it.
    /// </summary>
    private int _selectedLocationIndex = -1;
    private Location _selectedLocation;
    /// <summary>
    /// Set at the end of Init; until then HandleTablesAdded ignores table additions.
    /// </summary>
    private bool _initDone = false;
    /// <summary>
    /// Every row created by PopulateLists, used to reset privacy levels; created in Init before the
    /// first ClearLists, which clears it.
    /// </summary>
    private List<TableInfo> _tableInfos;
    
    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.TableBrowser; } }

    public void CloseButtonClicked()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.TableBrowserAny, 1))
            return;

        HideDialog();
    }

    public void PlayerPortraitClicked()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.TableBrowserAny, 1))
            return;

        // On phones the full profile dialog opens; otherwise the sidebar shows the friends list if
        // empty and the mini profile for the own user unless it already shows that user.
        if (MasterUIController.Device == MasterUIController.Devices.PHONE)
        {
            PlayerProfileDialog.SetPlayer(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser());
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.PlayerProfile);
        }
        else
        {
            //make sure the friends list is visible
            if (SidebarUIController.ActiveContentRight == SharedContent.Types.NONE)
                UIEventManager.Instance.FireSharedContentRequest(SharedContent.Types.FRIENDS);

            //show player top profile
            if(SidebarMiniPlayerProfile.ProfilePlayer == null || (SidebarMiniPlayerProfile.ProfilePlayer != null && SidebarMiniPlayerProfile.ProfilePlayer.id != PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id))
                UIEventManager.Instance.FireMiniPlayerProfileShowHideEvent(true, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser());
        }

        HideDialog();
    }

    public void ShopButtonClicked()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.TableBrowserAny, 1))
            return;

        // Opens the shop, then requests a fresh table browser with the current location and title,
        // then hides this instance.
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.TableBrowser, new TableBrowserParameters(_selectedLocation, Title.text));
        HideDialog();
    }

    public void ChangeLocationButtonClicked(int aDir)
    {
        // Wraps at both ends, e.g. with 3 locations index 2 plus 1 becomes 0, and index 0 minus 1
        // becomes 2.
        _selectedLocationIndex += aDir;

        if (_selectedLocationIndex >= PokerIQLogic.Instance.LobbyModel.PlayerLocations.Count)
            _selectedLocationIndex = 0;
        else if (_selectedLocationIndex < 0)
            _selectedLocationIndex = PokerIQLogic.Instance.LobbyModel.PlayerLocations.Count - 1;

        // The lists are not rebuilt here; they change only through the lobby model's table events.
        PokerIQLogic.Instance.LobbyController.SetPlayerLocation(PokerIQLogic.Instance.LobbyModel.PlayerLocations[_selectedLocationIndex].id);
        _selectedLocation = PokerIQLogic.Instance.LobbyModel.PlayerLocations[_selectedLocationIndex].id;
        Title.text = PokerIQLogic.Instance.LobbyModel.PlayerLocations[_selectedLocationIndex].name.ToUpper();
    }

    /// <summary>
    /// Sets every row except the given one back to Public, so only the row being toggled keeps a
    /// non-public level.
    /// </summary>
    public void ResetTablePrivacyLevels(TableInfo _tableInfoToSkip)
    {
        foreach (var tableInfo in _tableInfos)
        {
            if (tableInfo == _tableInfoToSkip)
                continue;

            tableInfo.SetTablePrivacyLevel(TablePrivacyLevel.Public);
        }
    }

    private void HandleTablesChanged(IList<Table> aTables)
    {
        if (PrintDebug)
            Debug.Log("TableListUIController::HandleTablesUpdated triggered");

        // Any change rebuilds all three columns from the full table list rather than updating
        // single rows.
        ClearLists();
        PopulateLists();
    }

    private void HandleTablesRemoved(IList<Table> aTables)
    {
        if (PrintDebug)
            Debug.Log("TableListUIController::HandleTablesRemoved triggered");

        ClearLists();
        PopulateLists();
    }

    /// <summary>
    /// Tables may arrive before Init completes; Init then populates the lists itself.
    /// </summary>
    private void HandleTablesAdded(IList<Table> aTables)
    {
        if (PrintDebug)
            Debug.Log("TableListUIController::HandleTablesAdded: triggered");

        if (!_initDone)
            return;

        ClearLists();
        PopulateLists();
    }

    private void ClearLists()
    {
        if (PrintDebug)
            Debug.Log("TableListUIController::ClearLists");

        // Children of all three columns are gathered first and destroyed afterwards.
        List<GameObject> elementsToDelete = new List<GameObject>();

        for (int i = EasyTablesListContent.transform.childCount; i > 0; --i)
            elementsToDelete.Add(EasyTablesListContent.transform.GetChild(i - 1).gameObject);
    
        for (int i = MediumTablesListContent.transform.childCount; i > 0; --i)
            elementsToDelete.Add(MediumTablesListContent.transform.GetChild(i - 1).gameObject);

        for (int i = HardTablesListContent.transform.childCount; i > 0; --i)
            elementsToDelete.Add(HardTablesListContent.transform.GetChild(i - 1).gameObject);

        foreach (GameObject elt in elementsToDelete)
            Destroy(elt);

        // The rows are removed from _tableInfos at once, though Unity destroys the objects only at
        // the end of the frame.
        _tableInfos.Clear();
    }

    private void PopulateLists()
    {
        if (PrintDebug)
            Debug.Log("TableListUIController.PopulateLists()");

        var tableList = PokerIQLogic.Instance.LobbyModel.Tables;
        // Sorts the lobby model's own list in place using the Table type's ordering.
        tableList.Sort();

        for (int t = 0; t < tableList.Count; t++)
        {
            Table table = tableList[t];

            // Tables with fewer than 9 seats are never listed.
            if (table.playermaxcount < 9)
                continue;

            // A negative table id marks a row for creating a table; the full and spectator checks
            // apply only to existing tables.
            if (table.tableid >= 0)
            {
                //skip full tables
                bool showFullTables = true;
                if (!showFullTables && table.playercount == table.playermaxcount)
                    continue;

                //skip tables only containing spectators
                bool showSpectatorTables = true;
                if (!showSpectatorTables && table.playercount == 0 && table.spectatorcount > 0)
                    continue;
            }

            int tierId = PokerIQLogic.Instance.LobbyModel.GetLevel(table.level).tierid;

            if(PrintDebug)
                Debug.Log("Adding table " + table.tableid + " (tier " + tierId + ", level " + table.level + ")");

            GameObject go = Instantiate(TableInfoPrefab);
            // Tier id 1, 2 or 3 picks the easy, medium or hard column.
            if (tierId == 1)
                go.transform.SetParent(EasyTablesListContent.transform, false);
            else if (tierId == 2)
                go.transform.SetParent(MediumTablesListContent.transform, false);
            else if (tierId == 3)
                go.transform.SetParent(HardTablesListContent.transform, false);
            else
                Destroy(go);

            go.GetComponent<TableInfo>().Init(table, this);
            _tableInfos.Add(go.GetComponent<TableInfo>());
        }
    }

    private void UpdateChips()
    {
        ChipAmount.text = PokerMisc.FormatChipAmountWithDollarSign(PokerIQLogic.Instance.PlayerModel.OwnChipsTotal);
        WealthFrame.InitWithWealth(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
    }

    public override void Init(PokerDialogParameters aParams = null)
    {
        // Subscribed so the chip text and wealth frame follow changes to the player's total.
        PokerIQLogic.Instance.PlayerModel.OwnChipsTotalUpdated += UpdateChips;

        _tableInfos = new List<TableInfo>();

        // Removes rows left from an earlier use of this dialog before new ones are built.
        ClearLists();

        PokerIQLogic.Instance.LobbyModel.TablesAddedEvent += HandleTablesAdded;
        PokerIQLogic.Instance.LobbyModel.TablesRemovedEvent += HandleTablesRemoved;
        PokerIQLogic.Instance.LobbyModel.TablesChangedEvent += HandleTablesChanged;
        
        UpdateChips();
        ProfilePictureCache.Instance.LoadProfilePictureToImage(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser(),
                                                               PlayerPortrait,
                                                               null);

        base.Init(aParams);
        // aParams must be a TableBrowserParameters; a null value fails at p.Location.
        TableBrowserParameters p = (TableBrowserParameters)aParams;

        _selectedLocation = p.Location;
        PokerIQLogic.Instance.LobbyController.SetPlayerLocation(_selectedLocation);

        // A previously found index is kept; the loop has no break, so the last location with a
        // matching id wins, and with no match the index stays -1.
        if (_selectedLocationIndex < 0)
        {
            //guess from lobby model
            for (int i = 0; i < PokerIQLogic.Instance.LobbyModel.PlayerLocations.Count; i++)
            {
                if (PokerIQLogic.Instance.LobbyModel.PlayerLocations[i].id == _selectedLocation)
                {
                    _selectedLocationIndex = i;
                }
            }
        }

        Title.text = p.VisibleName.ToUpper();
        // Lists are built here directly, because table additions before _initDone are ignored.
        PopulateLists();
        _initDone = true;
    }

    void OnDestroy()
    {
        // PlayerModel may be null at teardown, so its unsubscription is guarded.
        if (PokerIQLogic.Instance.PlayerModel != null)
        {
            PokerIQLogic.Instance.PlayerModel.OwnChipsTotalUpdated -= UpdateChips;
        }

        PokerIQLogic.Instance.LobbyModel.TablesAddedEvent -= HandleTablesAdded;
        PokerIQLogic.Instance.LobbyModel.TablesRemovedEvent -= HandleTablesRemoved;
        PokerIQLogic.Instance.LobbyModel.TablesChangedEvent -= HandleTablesChanged;
    }
}
