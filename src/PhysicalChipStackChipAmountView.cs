/*
 * Shows a chip amount label floating over a chip stack. Each frame it hides or shows the holder to
 * match the stack's visibility, pins its anchors to the stack's viewport position plus Offset, and
 * rewrites the text when the chip count changes. Player action changes show the matching icon with
 * a short pulse and tint the text. Because of ExecuteInEditMode, Update also runs in the editor.
 */
using System;
using System.Collections.Generic;
using SELRANEX;
using UnityEngine;
using UnityEngine.UI;
using Debug = SELRANEX.Debug;

[ExecuteInEditMode]
public class PhysicalChipStackChipAmountView : MonoBehaviour
{
    public PhysicalChipStackChipAmountViewPlayerActionData[] ActionDataArray;
    public PhysicalChipStackView PhysicalChipStackView;
    public Text AmountText;
    public Transform Holder;
    public Vector3 Offset;

    private long _previousKnownChipCount;

    private void Start()
    {
        PhysicalChipStackView.PlayerActionChangedAction += OnPlayerActionChanged;
    }

    private void Update()
    {
        if (!PhysicalChipStackView.IsVisible)
        {
            if (Holder.gameObject.activeSelf)
            {
                Holder.gameObject.SetActive(false);
            }
            return;
        }

        if (!Holder.gameObject.activeSelf)
        {
            Holder.gameObject.SetActive(true);
        }

        Vector2 position = Camera.main.WorldToViewportPoint(PhysicalChipStackView.transform.position);

        // Writes only when the anchor or offset differ; setting anchorMin and anchorMax to the
        // same viewport point pins the label there.
        if ((transform as RectTransform).anchorMin != position || (transform as RectTransform).anchoredPosition3D != Offset)
        {
            (transform as RectTransform).anchoredPosition3D = Offset;
            (transform as RectTransform).anchorMin = (transform as RectTransform).anchorMax = position;
            (transform as RectTransform).localRotation = Quaternion.identity;
        }

        // Counts up to 999 show as plain numbers. Larger counts show the compacted Key with a
        // dollar sign followed by the suffix string from CompactChipAmount.
        if (_previousKnownChipCount != PhysicalChipStackView.chipCount)
        {
            string chipAmountString = PhysicalChipStackView.chipCount.ToString();
            string compactString = String.Empty;

            if (PhysicalChipStackView.chipCount > 999)
            {
                KeyValuePair<float, string> compactChipAmount = new KeyValuePair<float, string>();
                compactChipAmount = PokerMisc.CompactChipAmount(PhysicalChipStackView.chipCount);

                chipAmountString = PokerMisc.FormatChipAmountWithDollarSign(compactChipAmount.Key);
                compactString = compactChipAmount.Value;
            }

            AmountText.text = chipAmountString + compactString;
            _previousKnownChipCount = PhysicalChipStackView.chipCount;
        }
    }

    private void OnPlayerActionChanged(PlayerActions.PlayerAction aPlayerAction)
    {
        Debug.LogFormat("PhysicalChipStackChipAmountView::OnPlayerActionChanged: {0}", Debug.cat.Pokerlogic, aPlayerAction);

        // Each entry's icon is shown only when its action matches. A matching icon is reset to
        // scale 1, grows to 1.2 over 0.2 s and returns once, while the text color fades to the
        // entry's color over 0.5 s.
        foreach (PhysicalChipStackChipAmountViewPlayerActionData data in ActionDataArray)
        {
            data.Icon.gameObject.SetActive(data.PlayerAction == aPlayerAction);
            if (data.PlayerAction == aPlayerAction)
            {
                data.Icon.transform.localScale = Vector3.one;
                LeanTween.textColor(AmountText.rectTransform, data.Color, 0.5f);
                LeanTween.scale(data.Icon.gameObject, Vector3.one * 1.2f, 0.2f).setLoopPingPong(1);
            }
        }
    }
}

/// <summary>
/// Inspector entry pairing a player action with the icon to show and the text color to use.
/// </summary>
[Serializable]
public class PhysicalChipStackChipAmountViewPlayerActionData
{
    public PlayerActions.PlayerAction PlayerAction;
    public Transform Icon;
    public Color Color;
}
