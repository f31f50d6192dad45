using SELRANEX;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Header button that flips the chat setting. The icon follows the config change event rather than
/// the click, so changes made elsewhere also update it.
/// </summary>
public class HeaderChatOnOff : MonoBehaviour
{
	[Header("References")]
	public Sprite ChatOnSprite;
	public Sprite ChatOffSprite;

	[Header("UI Elements")]
	public Image Icon;

	private void Start()
	{
		Init();
	}

	/// <summary>
	///  On Click event from button
	/// </summary>
	public void ChatToggleClicked()
	{
		// The icon updates through ConfigChanged, not here.
		PokerConfig.SetChat(!PokerConfig.GetChat());
	}

	/// <summary>
	/// Handles chat icon on toggle changes via pokerconfig events.
	/// </summary>
	/// <param name="aKeys"></param>
	private void HandlePokerConfigChangedEvent(PokerConfig.Keys aKeys)
	{
		if (aKeys == PokerConfig.Keys.ChatEnabled)
		{
			UpdateIcon();
		}
	}

	/// <summary>
	/// Changes the icon sprite to the appropriate chat icon.
	/// </summary>
	private void UpdateIcon()
	{
		Icon.sprite = PokerConfig.GetChat() ? ChatOnSprite : ChatOffSprite;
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
