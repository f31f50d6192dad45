using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using IQ;
using UnityEngine;

/// <summary>
/// Formatting and small helpers shared by the views.
/// </summary>
public static class PokerMisc
{
    #region Chip amounts

    /// <summary>
    /// Thousands separated by commas, e.g. 1234567 gives "1,234,567".
    /// </summary>
    public static string FormatChipAmount(long aAmount)
    {
        return aAmount.ToString("#,0", CultureInfo.InvariantCulture);
    }

    public static string FormatChipAmountWithDollarSign(long aAmount)
    {
        return "$" + FormatChipAmount(aAmount);
    }

    /// <summary>
    /// For compact amounts, e.g. 1.5 gives "$1.5".
    /// </summary>
    public static string FormatChipAmountWithDollarSign(float aAmount)
    {
        return "$" + aAmount.ToString("#,0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Splits an amount into a short number and its suffix, rounded down to one decimal: 1550
    /// gives (1.5, "K"), 2000000 gives (2, "M"); amounts below 1000 keep an empty suffix.
    /// </summary>
    public static KeyValuePair<float, string> CompactChipAmount(long aAmount)
    {
        if (aAmount >= 1000000000L) return Compact(aAmount, 1000000000L, "B");
        if (aAmount >= 1000000L) return Compact(aAmount, 1000000L, "M");
        if (aAmount >= 1000L) return Compact(aAmount, 1000L, "K");
        return new KeyValuePair<float, string>(aAmount, string.Empty);
    }

    private static KeyValuePair<float, string> Compact(long aAmount, long aUnit, string aSuffix)
    {
        return new KeyValuePair<float, string>((float)(Math.Floor(aAmount * 10.0 / aUnit) / 10.0), aSuffix);
    }

    /// <summary>
    /// Rounds down to two significant digits, e.g. 123456 gives 120000.
    /// </summary>
    public static long SteppedChipAmount(long aAmount)
    {
        long step = 1;
        while (aAmount / step >= 100) step *= 10;
        return aAmount / step * step;
    }

    /// <summary>
    /// The digits of a text as a number, e.g. "1,000 chips" gives 1000; 0 when it has none.
    /// </summary>
    public static long StringToLong(string aText)
    {
        long result;
        long.TryParse(new string(Array.FindAll((aText ?? string.Empty).ToCharArray(), char.IsDigit)), out result);
        return result;
    }

    /// <summary>
    /// Chips a purchase of the bundle gives, with the own wealth status multiplier.
    /// </summary>
    public static long CountChipsInBundle(Bundle aBundle)
    {
        return PokerBundleManager.Instance.GetBundleChips(aBundle, true);
    }

    #endregion

    #region Texts

    public static string EnumToString(this Enum aValue)
    {
        return aValue.ToString();
    }

    public static string RemoveNonAlphabetsFromString(string aText)
    {
        StringBuilder sb = new StringBuilder();
        foreach (char c in aText)
        {
            if (char.IsLetter(c)) sb.Append(c);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Hand ids are the Score types; an id with no name gives an empty string.
    /// </summary>
    public static string GetHandByID(int aHandID)
    {
        return Score.getTypeAsString(aHandID) ?? string.Empty;
    }

    public static string GetWealthCertificateURL(int aWealthIndex, string aName)
    {
        return string.Format("{0}/app/{1}/certificate?status={2}&name={3}", Config.OG_OBJECT_URL, Config.GAME_NAME, aWealthIndex, Uri.EscapeDataString(aName));
    }

    #endregion

    #region Objects

    /// <summary>
    /// Waits a frame for the animator to enter the state, then until the state has played once
    /// or been left.
    /// </summary>
    public static IEnumerator WaitForAnimationToFinish(Animator aAnimator, string aStateName)
    {
        yield return null;
        while (aAnimator.GetCurrentAnimatorStateInfo(0).IsName(aStateName) && aAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
        {
            yield return null;
        }
    }

    public static void DeleteChildren(Transform aParent)
    {
        for (int i = aParent.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(aParent.GetChild(i).gameObject);
        }
    }

    #endregion
}
