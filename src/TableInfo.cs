/*
 * Drives one row of the table browser, filled from a Table and its level data by Init. The row
 * shows blinds, buy-in range and player count, and its button either joins the table or creates
 * one. Privacy level can be cycled only on create rows, and the dialog is asked to reset all other
 * rows so one choice stands. GotoTable hides the dialog, logs an analytics event for created
 * tables and loads the game scene with the table id and privacy level.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TableInfo : MonoBehaviour
{
    [Header("References")]
    public Sprite ButtonJoinSprite;
    public Sprite BackgroundJoinSprite;
    public Sprite ButtonCreateSprite;
    public Sprite BackgroundCreateSprite;

    [Header("UI Elements")]
    public Text BlindValues;
    public Text BuyinValues;
    public Text PlayerCount;
    public Image ButtonImage;
    public Text ButtonLabel;
    public Image BackgroundImage;
    public Button PrivacyLevelButton;
    public Text PrivacyLevelText;

    /// <summary>
    /// Negative for a create row; Init, GotoTable and the privacy methods branch on it.
    /// </summary>
    private int _tableID;
    private TableBrowserDialog _dialog;
    /// <summary>
    /// Big blind kept from Init and sent as "BB" followed by the amount in the creation event.
    /// </summary>
    private long _bigBlindForAnalytics;
    private TablePrivacyLevel _tablePrivacyLevel;

    public void GotoTable()
    {
        if (!ClickGuard.Check(ClickGuard.ButtonIDs.TableBrowserAny, 1))
            return;

        _dialog.HideDialog();

        // Create rows (id zero or below) send a TableCreated event with the big blind and chosen
        // privacy before loading.
        if (_tableID <= 0)
            SELRANEXAnalytics.SendEventAll("TableCreated", new Dictionary<string, object>() { {"BigBlind", "BB"+_bigBlindForAnalytics}, { "PrivacyLevel", _tablePrivacyLevel.ToString()} });

        // The scene loads first and GotoChosenGame is then called with the table id and privacy
        // level.
        LoadingUIController.Instance.LoadSceneAndThen<int, TablePrivacyLevel>(SceneDefinitions.GAME, typeof(GameUIController), PokerIQLogic.Instance.LobbyController.GotoChosenGame, _tableID, _tablePrivacyLevel);
    }

    public void SetTablePrivacyLevel(TablePrivacyLevel aPrivacyLevel)
    {
        _tablePrivacyLevel = aPrivacyLevel;
        ShowTablePrivacyLevel();
    }

    public void ToggleTablePrivacyLevel()
    {
        // Existing tables keep their privacy level; only create rows may toggle.
        if (_tableID > 0)
            return;

        // Other rows are reset before this one moves on, so earlier choices elsewhere return to
        // Public.
        _dialog.ResetTablePrivacyLevels(this);

        // Cycles Public, then Buddies, then Private, then back to Public.
        if (_tablePrivacyLevel == TablePrivacyLevel.Public)
            SetTablePrivacyLevel(TablePrivacyLevel.Buddies);
        else if (_tablePrivacyLevel == TablePrivacyLevel.Buddies)
            SetTablePrivacyLevel(TablePrivacyLevel.Private);
        else
            SetTablePrivacyLevel(TablePrivacyLevel.Public);
    }

    private void ShowTablePrivacyLevel()
    {
        PrivacyLevelText.text = _tablePrivacyLevel.ToString().ToUpper();
        // The privacy button is clickable and visible only on create rows.
        PrivacyLevelButton.interactable = _tableID <= 0;
        PrivacyLevelButton.GetComponent<Image>().enabled = _tableID <= 0;
    }

    public void Init(Table aTableInfo, TableBrowserDialog aDialog)
    {
        _tableID = aTableInfo.tableid;
        // The table's own privacy level is shown until the player toggles it.
        _tablePrivacyLevel = aTableInfo.privacylevel;
        _dialog = aDialog;

        ShowTablePrivacyLevel();

        if (aTableInfo.tableid < 0)
        {
            BackgroundImage.sprite = BackgroundCreateSprite;
            ButtonImage.sprite = ButtonCreateSprite;
            ButtonLabel.text = "CREATE TABLE";
        }
        else
        {
            BackgroundImage.sprite = BackgroundJoinSprite;
            ButtonImage.sprite = ButtonJoinSprite;
            ButtonLabel.text = "GO TO TABLE";
        }

        KeyValuePair<float, string> pair = new KeyValuePair<float, string>();

        // The small blind is half the big blind in integer division, e.g. 25 gives 12;
        // CompactChipAmount returns a number and a suffix for each amount.
        pair = PokerMisc.CompactChipAmount(PokerIQLogic.Instance.LobbyModel.GetLevel(aTableInfo.level).bigblind / 2);
        float sbAmount = pair.Key;
        string sbSuffix = pair.Value;

        pair = PokerMisc.CompactChipAmount(PokerIQLogic.Instance.LobbyModel.GetLevel(aTableInfo.level).bigblind);
        float bbAmount = pair.Key;
        string bbSuffix = pair.Value;

        _bigBlindForAnalytics = PokerIQLogic.Instance.LobbyModel.GetLevel(aTableInfo.level).bigblind;

        pair = PokerMisc.CompactChipAmount(PokerIQLogic.Instance.LobbyModel.GetLevel(aTableInfo.level).minchips);
        float rebuyAmount = pair.Key;
        string rebuySuffix = pair.Value;

        pair = PokerMisc.CompactChipAmount(PokerIQLogic.Instance.LobbyModel.GetLevel(aTableInfo.level).maxchips);
        float buyinAmount = pair.Key;
        string buyinSuffix = pair.Value;

        BlindValues.text = "$" + sbAmount + sbSuffix + " / $" + bbAmount + bbSuffix;
        // Buy-in shows the level's minimum chips followed by its maximum chips.
        BuyinValues.text = "$" + rebuyAmount + rebuySuffix + " - $" + buyinAmount + buyinSuffix;

        PlayerCount.text = aTableInfo.playercount + " / " + aTableInfo.playermaxcount;
    }
}
