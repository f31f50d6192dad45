using SELRANEX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header button that flips sounds. The icon follows the config change event, so changes made
/// elsewhere also update it.
/// </summary>
public class HeaderSoundsOnOff : MonoBehaviour
{
	[Header("References")]
	public Sprite SoundOnSprite;
	public Sprite SoundOffSprite;

	[Header("UI Elements")]
	public Image Icon;

	private void Start()
	{
		Init();
	}

	/// <summary>
	///  On Click event from button
	/// </summary>
	public void SoundToggleClicked()
	{
		// The icon updates through ConfigChanged, not here.
		PokerConfig.SetSounds(!PokerConfig.GetSounds());
	}

	/// <summary>
	/// Handles sound icon on toggle changes via pokerconfig events.
	/// </summary>
	/// <param name="aKeys"></param>
	private void HandlePokerConfigChangedEvent(PokerConfig.Keys aKeys)
	{
		if (aKeys == PokerConfig.Keys.SoundsEnabled)
		{
			UpdateIcon();
		}
	}

	/// <summary>
	/// Changes the icon sprite to the appropriate speaker icon.
	/// </summary>
	private void UpdateIcon()
	{
		Icon.sprite = PokerConfig.GetSounds() ? SoundOnSprite : SoundOffSprite;
	}

	/// <summary>
	/// Unregister events
	/// </summary>
	private void OnDestroy()
	{
		PokerConfig.ConfigChanged -= HandlePokerConfigChangedEvent;
	}

	/// <summary>
	/// Common initialization
	/// </summary>
	private void Init()
	{
		PokerConfig.ConfigChanged += HandlePokerConfigChangedEvent;
		UpdateIcon();
	}
}
