/*
 * Exposes a static shared instance, through Current, whose public methods, grouped by Category
 * attributes, run debug actions. These clear Unity's asset cache, send a Facebook Open Graph
 * action and feed post, read an app link, ask the server for the time, and send dev commands or a
 * challenge claim. Each method logs what it is doing and then calls into PokerIQLogic.Instance.
 * The nested attribute classes and the PropertyChanged event supply option metadata and change
 * notifications.
 */
using System.ComponentModel;
using UnityEngine;
using System;
using FB = Facebook.Unity;
using static IQ.OpenGraphManager;

/// <summary>
/// Interactive options to drive your game. See example scene and script - simple to use, but very powerful.
/// </summary>
public class SROptions
{
    #region Singleton

    /// <summary>
    /// Created once, when the class is first used. There is no private constructor, so Current is
    /// shared, but further instances can still be made.
    /// </summary>
    static readonly SROptions _current = new SROptions();

    /// <summary>
    /// Returns the default instance of SROptions
    /// </summary>
    public static SROptions Current { get { return _current; } }

    #endregion

    #region --- Options ---


    #region Cache

    [Category("Cache")]
    public void CleanCache()
    {
        Debug.Log("Calling Caching.CleanCache()");
        // Unity's Caching.CleanCache deletes the AssetBundle data cached for this application.
        Caching.CleanCache();
    }

    #endregion

    #region OpenGraph

    [Category("OpenGraph")]
    public void OpenGraphAction()
    {
        Debug.Log("OpenGraph action");

        // The local user's first name becomes one of the fortune object's parameters.
        string firstName = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().firstName;
        OpenGraphActionWinFortune action = new OpenGraphActionWinFortune(
            new OpenGraphObjectParametersFortune("ancient_foo_dog", firstName, "opengraph_fortune.png")
        );

        PokerIQLogic.Instance.IQFront.openGraphManager.Action(action, (Facebook.Unity.IGraphResult result) =>
        {
            // The action counts as sent only if the user did not cancel and the result carries no
            // error text.
            if (!result.Cancelled && string.IsNullOrEmpty(result.Error))
            {
                Debug.Log("Successfully sent win fortune action");
            }
            else
            {
                Debug.Log("Failed to send win fortune action");
            }
        });
    }

    [Category("OpenGraph")]
    public void OpenGraphFeed()
    {

        Debug.Log("OpenGraph feed share");
        PokerIQLogic.Instance.IQFront.facebookManager.PublishFeed("DRAGON_EYE_RING");
    }
    #endregion

    #region Facebook

    [Category("Facebook")]
    public void FacebookAppLink()
    {
        Debug.Log("Facebook AppLink");
        PokerIQLogic.Instance.IQFront.facebookManager.GetAppLink((FB.IAppLinkResult result) =>
        {
            Debug.Log(result);
            Debug.Log(result.Ref);
            Debug.Log(result.Url);
            // Extras is checked for null before its key/value pairs are logged.
            if (result.Extras != null)
            {
                foreach (var p in result.Extras)
                {
                    Debug.LogFormat("{0}:{1}", p.Key, p.Value);
                }
            }
        });
    }

    #endregion

    #region IQ

    [Category("IQ")]
    public void GetTime()
    {
        Debug.Log("Get Time");
        // The request goes through the IQTimeController fetched from IQFront.
        PokerIQLogic.Instance.IQFront.GetController<IQ.IQTimeController>().Time();
    }

    #endregion

    #region Debug

    [Category("Debug")]
    public void DropMe()
    {
        Debug.Log("Requesting iqqd_dropme");
        // Sent as free text through GameController.DevCmd, under the dev command name.
        PokerIQLogic.Instance.GameController.DevCmd("iddqd_dropme");
    }

    [Category("Debug")]
    public void InvalidCommand()
    {
        Debug.Log("Sending invalid_command");
        // Sends text that has no handler here, through the same dev command path.
        PokerIQLogic.Instance.GameController.DevCmd("invalid_command");
    }

    [Category("Debug")]
    public void ClaimDailyChallengeReward()
    {
        Debug.Log("Sending ClaimDailyChallengeReward");
        PokerIQLogic.Instance.UserInfoController.ClaimDailyChallengeReward("win_round");
    }

    #endregion


    /// <summary>
    /// Logs a changed option value, with its name and value formatted through SRF's Fmt extension.
    /// </summary>
    void OnValueChanged (string n, object newValue)
	{
		Debug.Log (SRF.SRFStringExtensions.Fmt("[SRDebug] {0} value changed to {1}", n, newValue));
	}

	#endregion

    #region --- Attributes ---

    /// <summary>
    /// Metadata attributes for option properties and methods. Each only stores the values given to
    /// its constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : System.Attribute
	{
		public readonly double Max;
		public readonly double Min;

		public NumberRangeAttribute(double min, double max)
		{
			this.Min = min;
			this.Max = max;
		}
	}

	[AttributeUsage(AttributeTargets.Property)]
	public sealed class IncrementAttribute : System.Attribute
	{
		public readonly double Increment;

		public IncrementAttribute(double increment)
		{
			this.Increment = increment;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class SortAttribute : System.Attribute
	{
		public readonly int SortPriority;

		public SortAttribute(int priority)
		{
			this.SortPriority = priority;
		}
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
	public sealed class DisplayNameAttribute : System.Attribute
	{
		public readonly string Name;

		public DisplayNameAttribute(string name)
		{
			this.Name = name;
		}
	}

	#endregion

	#region --- Property Change Notifications ---

	public event SROptionsPropertyChanged PropertyChanged;

	/// <summary>
	/// PropertyChanged is null when nothing subscribes, so it is checked before being raised with
	/// this instance and the property name.
	/// </summary>
	public void OnPropertyChanged(string propertyName)
	{
		if (PropertyChanged != null)
		{
			PropertyChanged(this, propertyName);
		}
	}

	#endregion
}
