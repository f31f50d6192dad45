/*
 * Drives one row of the fortune selection UI, tracking how many units of one fortune are chosen
 * and their total value. Init must run before the increase and decrease buttons do anything
 * useful. Init binds the row to a controller and subscribes to that controller's FortuneSelected
 * event. Each change in the count is reported through FortuneSelected. When the event is about
 * this row, the count label and increase buttons are refreshed. When another fortune reports a
 * nonzero count, this row disables itself, and it re-enables when that count drops back to zero.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using SELRANEX;

public class UseFortunePrefab : MonoBehaviour
{
    #region inspector

    [Header("UI Elements")]
    public Text FortuneName;

    public Text FortuneValue;

    public Text FortuneCount;

    public Button IncreaseSelectionBig;

    public Button IncreaseSelection;

    public Button DecreaseSelection;
    #endregion

    #region private variable

    UseFortuneUIController _useFortunesController;
    CanvasGroup _fortuneGroup;
    CanvasGroup _increaseSelectionGroup;

    int _fortuneID;
    long _fortuneValue;
    int _fortuneMaxCount;
    /// <summary>
    /// Always kept equal to _selectedCount times _fortuneValue.
    /// </summary>
    long _selectedValue;
    long _maxSelectedValue;
    /// <summary>
    /// Amount used to size the first selection jump.
    /// </summary>
    long _callLimit;
    int _selectedCount;
    bool _isDisabled;
    bool _firstInitDone;
    /// <summary>
    /// Set by the first increase that jumps; reset only by a later Init.
    /// </summary>
    bool _firstSelectionDone;
    #endregion

    #region public method

    public void IncreaseFortuneSelection()
    {
        // Refuses when the row is disabled, when every owned unit is selected, or when one more
        // unit would exceed _maxSelectedValue.
        if (_isDisabled
            || _selectedCount == _fortuneMaxCount
            || ((_selectedCount + 1) * _fortuneValue > _maxSelectedValue))
            return;

        // The first qualifying press jumps to the largest count that fits the chip limit, the call
        // limit and the units owned. For example, with value 100, chip limit 1000, call limit 350
        // and 5 owned, the limits give 10, 3 and 5, so the count goes from 0 to 3.
        if (!_firstSelectionDone && _callLimit > _fortuneValue)
        {
            _firstSelectionDone = true;

            // Both operands are long, so this is integer division and the float cast and floor
            // only convert the result.
            int maxCountByChipLimit = Mathf.FloorToInt((float)(_maxSelectedValue / _fortuneValue));
            int maxCountByCallLimit = Mathf.FloorToInt((float)(_callLimit / _fortuneValue));

            int selectionCount = Mathf.Min(Mathf.Min(maxCountByChipLimit, maxCountByCallLimit), _fortuneMaxCount);
            _selectedCount += selectionCount;

            UnityEngine.Debug.Log("UseFortunePrefab::IncreaseFortuneSelection: "
                + "_maxSelection by Chip limit: " + maxCountByChipLimit + " (" + _maxSelectedValue + "), "
                + "Call limit: " + maxCountByCallLimit + " (" + _callLimit + "), "
                + "Fortune count: " + _fortuneMaxCount
            );
        }
        else
        {
            _selectedCount++;
        }

        // For example, 3 units at 100 each give 300.
        _selectedValue = _selectedCount * _fortuneValue;

        // This row's own handler also receives the event when Init subscribed it, and that updates
        // the label and buttons.
        _useFortunesController.FortuneSelected(_fortuneID, _selectedCount, _selectedValue);
    }

    public void DecreaseFortuneSelection()
    {
        // Stops at zero; stepping down always goes one unit at a time, even after a jump.
        if (_isDisabled || _selectedCount == 0)
            return;

        _selectedCount--;
        _selectedValue = _selectedCount * _fortuneValue;

        _useFortunesController.FortuneSelected(_fortuneID, _selectedCount, _selectedValue);
    }

    #endregion public method

    #region private method

    /// <summary>
    /// Shows "x5" with nothing selected and "3/5" once some are selected, and hides the decrease
    /// button at zero.
    /// </summary>
    void UpdateCount()
    {
        if (_selectedCount == 0)
        {
            FortuneCount.text = "x" + _fortuneMaxCount;
            DecreaseSelection.gameObject.SetActive(false);
        }
        else
        {
            FortuneCount.text = _selectedCount.ToString() + "/" + _fortuneMaxCount.ToString();
            DecreaseSelection.gameObject.SetActive(true);
        }
    }

    void HandleFortuneSelected(int aFortuneID, int aFortuneCount, long aFortuneTotalValue)
    {
        if (aFortuneID == _fortuneID)
        {
            UpdateCount();

            // For example, with 300 selected, unit value 100 and limit 350, the next unit would
            // make 400, so increasing is greyed out.
            if (_selectedValue + _fortuneValue > _maxSelectedValue || _selectedCount == _fortuneMaxCount)
            {
                _increaseSelectionGroup.alpha = 0.2f;
                IncreaseSelection.enabled = false;
                IncreaseSelectionBig.enabled = false;
            }
            else if (_selectedValue + _fortuneValue <= _maxSelectedValue && _selectedCount < _fortuneMaxCount)
            {
                _increaseSelectionGroup.alpha = 1f;
                IncreaseSelection.enabled = true;
                IncreaseSelectionBig.enabled = true;
            }
        }
        else
        {
            // A selection in another row blocks this one until that row's count returns to zero.
            if (!_isDisabled && aFortuneCount > 0)
            {
                _isDisabled = true;
                ToggleFortuneAvailable();
            }
            else if (_isDisabled && aFortuneCount == 0)
            {
                _isDisabled = false;
                ToggleFortuneAvailable();
            }
        }
    }

    void ToggleFortuneAvailable()
    {
        _fortuneGroup.alpha = _isDisabled == true ? 0.5f : 1;
        _increaseSelectionGroup.alpha = _isDisabled == true ? 0.2f : 1;

        IncreaseSelection.enabled = !_isDisabled;
        IncreaseSelectionBig.enabled = !_isDisabled;
    }

    void OnDestroy()
    {
        if (_useFortunesController != null)
            _useFortunesController.FortuneSelected -= HandleFortuneSelected;
    }
    #endregion private method

    #region init

    public void Init(UseFortuneUIController aController, int aID, string aName, long aValue, int aCount, long aMaxSelectedValue, long aCallLimit, bool aCanBeBet)
    {
        // Re-Init clears the previous selection and unsubscribes from the old controller before it
        // is replaced, so the handler is not added twice.
        if (_firstInitDone)
        {
            _selectedValue = 0;
            _selectedCount = 0;
            _isDisabled = false;
            _firstSelectionDone = false;
            ToggleFortuneAvailable();
            _useFortunesController.FortuneSelected -= HandleFortuneSelected;
        }

        _useFortunesController = aController;
        _fortuneGroup = GetComponent<CanvasGroup>();
        _increaseSelectionGroup = IncreaseSelection.GetComponent<CanvasGroup>();
        _fortuneID = aID;
        _fortuneMaxCount = aCount;
        _fortuneValue = aValue;
        _maxSelectedValue = aMaxSelectedValue;
        _callLimit = aCallLimit;

        FortuneName.text = aName;
        FortuneValue.text = PokerMisc.FormatChipAmountWithDollarSign(aValue);
        FortuneCount.text = "x" + aCount.ToString();
        DecreaseSelection.gameObject.SetActive(false);

        FortuneCount.gameObject.SetActive(aCanBeBet);

        // A row that cannot bet, or is inactive at Init, is never subscribed and so ignores all
        // later FortuneSelected events.
        if (aCanBeBet && gameObject.activeSelf)
            _useFortunesController.FortuneSelected += HandleFortuneSelected;

        _fortuneGroup.alpha = aCanBeBet == true ? 1 : 0.2f;

        IncreaseSelection.enabled = aCanBeBet;
        IncreaseSelectionBig.enabled = aCanBeBet;
        DecreaseSelection.enabled = aCanBeBet;

        IncreaseSelection.gameObject.SetActive(aCanBeBet);

        _firstInitDone = true;
    }
    #endregion init
}
