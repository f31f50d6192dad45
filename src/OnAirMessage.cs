/*
 * Models a broadcast message from the server. The long constructor copies each raw field and maps
 * the type string onto the MessageTypes enum, folding the numbered podium variants into one value
 * each. The data field holds a typed payload through the empty OnAirMessageData base, with
 * subclasses for the picture, fortune, invite and wealth shapes. The extra public fields below the
 * raw ones are not filled by either constructor and start at -1 or an empty string.
 */
using IQ;

public class OnAirMessage
{
	public int message_id;
	public string target;
	public int[] to;
	public int priority;
	public string type;
	public MessageTypes message_type;
	public int cooldown;
	public string headline;
	public string message;
	public ulong foreign_id;
	public int ts;

	public OnAirMessageData data;

	/// <summary>
	/// Start at -1 or an empty string as an unset marker; neither constructor assigns them.
	/// </summary>
	public int UserID = -1;
	public int ChipReward = -1;
	public string ImageURL = string.Empty;
	public string ImageURLPhone = string.Empty;
	public int FortuneID = -1;
	public string ButtonDestination = string.Empty;
	public string Position = string.Empty;
	public int PositionValue = -1;

	/// <summary>
	/// Not set by either constructor.
	/// </summary>
	public IQ.Player player;

	public enum MessageTypes
	{
		usergotfortuneitem,
		globalfortuneitem,
		friendpodiumposition,
		citypodiumposition,
		countrypodiumposition,
		globalpodiumposition,
		bigpicture,
		userinvitetoplay
	}

	/// <summary>
	/// Copies each argument into its raw field, then derives message_type from the type string.
	/// </summary>
	public OnAirMessage(int aMessageID, string aMessageTargetGroup, int[] aMessageTargetID, int aMessagePriority, string aMessageType, int aMessageCooldown, string aMessageHeadline, string aMessageContent, ulong aForeignID, int aTimeStamp)
	{
		this.message_id = aMessageID;
		this.target = aMessageTargetGroup;
		this.to = aMessageTargetID;
		this.priority = aMessagePriority;
		this.type = aMessageType;
		this.cooldown = aMessageCooldown;
		this.headline = aMessageHeadline;
		this.message = aMessageContent;
		this.foreign_id = aForeignID;
		this.ts = aTimeStamp;


		// A type string that matches none of the branches leaves message_type at its default of 0,
		// which is usergotfortuneitem.
		if (type == "usergotfortuneitem")
		{
			message_type = MessageTypes.usergotfortuneitem;
		}
		else if (type == "globalfortuneitem")
		{
			message_type = MessageTypes.globalfortuneitem;
		}
		else if ((type == "friendpodiumposition") || (type == "friendpodiumposition1") || (type == "friendpodiumposition2") || (type == "friendpodiumposition3"))
		{
			message_type = MessageTypes.friendpodiumposition;
		}
		else if (type == "citypodiumposition")
		{
			message_type = MessageTypes.citypodiumposition;
		}
		else if ((type == "countrypodiumposition") || (type == "countrypodiumposition1") || (type == "countrypodiumposition2") || (type == "countrypodiumposition3"))
		{
			message_type = MessageTypes.countrypodiumposition;
		}
		else if ((type == "globalpodiumposition") || (type == "globalpodiumposition1") || (type == "globalpodiumposition2") || (type == "globalpodiumposition3"))
		{
			message_type = MessageTypes.globalpodiumposition;
		}
		else if (type == "bigpicture")
		{
			message_type = MessageTypes.bigpicture;
		}
		else if (type == "userinvitetoplay")
		{
			message_type = MessageTypes.userinvitetoplay;
		}
	}

	public OnAirMessage()
	{
	}

	/// <summary>
	/// Empty base type for the typed payload held in data; the four classes that follow add their
	/// own fields.
	/// </summary>
	public class OnAirMessageData
	{
		public OnAirMessageData()
		{

		}
	}
}

/// <summary>
/// Payload with a chip reward, target user, button destination and separate desktop and mobile
/// image links.
/// </summary>
public class OnAirMessageBigPicture : OnAirMessage.OnAirMessageData
{
	public int chip_reward;
	public int user_id;
	public string button_destination;
	public string image_url;
	public string mobile_image_url;

	public OnAirMessageBigPicture()
	{

	}

}

/// <summary>
/// Payload that names a fortune item by id along with the reward and button destination.
/// </summary>
public class OnAirMessageFortune : OnAirMessage.OnAirMessageData
{
	public int chip_reward;
	public int user_id;
	public string button_destination;
	public int fortune_id;

	public OnAirMessageFortune()
	{

	}

}

public class OnAirMessageInviteToPlay : OnAirMessage.OnAirMessageData
{
	public int chip_reward;
	public int user_id; // Receiving user
	public int inviting_user; //Inviting user
	public string button_destination;
	public string image_url;
	public string mobile_image_url;

	public OnAirMessageInviteToPlay()
	{

	}
}

/// <summary>
/// Payload for a podium change, with a position string and its numeric rank.
/// </summary>
public class OnAirMessageWealth : OnAirMessage.OnAirMessageData
{
	public int chip_reward;
	public int user_id;
	public string button_destination;
	public string position;
	public int position_rank;

	public OnAirMessageWealth()
	{

	}

}
