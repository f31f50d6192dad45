/*
 * Defines the payloads of a message protocol with the server. AServMessage wraps a type string, a
 * Data payload and a message number, and each AServData subclass is one response or request shape.
 * Request classes set cmd in their constructors to the command name, so a caller only fills in the
 * remaining fields. The response classes have no constructors and carry only public fields.
 */
using IQ;
using System.Collections.Generic;

namespace IQ
{
	public class AServData : Data
	{
		/// <summary>
		/// Command name of a request. Only the request classes below set it, so on any other
		/// instance it stays null unless assigned.
		/// </summary>
		public string cmd; 
	}

	public class AServMessage : Message
	{
		public string type;
		public Data data;
		/// <summary>
		/// Not set by the constructor, so it stays 0 until assigned.
		/// </summary>
		public int msgnum;

		public AServMessage(string aType, AServData aData)
		{
			type = aType;
			data = aData;
		}
	}

	#region Server -> Client responses

	// Server -> Client
	public class AServLoginResponse : AServData
	{
		public bool success;
		public Player user;
		public int weeklyresetin;
		public int previousteamscore;
		public object newsflash;
	}

	// Server -> Client: no data
	public class AServBundleBoughtResponse : AServData
	{
	}

	// Server -> Client: no data
	public class AServReconnectSuccess : AServData
	{
	}

	// Server -> Client
	public class AServIQResponse : AServData
	{
		public string iqcmd;
		public object json;
	}

	// Server -> Client
	public class AServIQErrorResponse : AServData
	{
		public IQ.JSON.IQErrorResponse layerreply;
	}

	// Server -> Client
	public class AServDisconnectResponse : AServData
	{
		public int code;
		public string reason;
		public string message;
		public bool disconnect;
	}

	// Server -> Client
	public class AServErrorResponse : AServData
	{
		public int code;
		public string reason;
	}

	public class AServReconnectFailed : AServData
	{
		public string message;
	}

	// Server -> Client
	public class AServJoinZoneResponse : AServData
	{
		public bool success;
	}

	// Server -> Client: a cryptkey above zero turns encryption on
	public class AServWelcomeResponse : AServData
	{
		public string connectionid;
		public string cryptkey;
	}
	#endregion

	#region Client -> Server requests

	public class AServBundleBoughtRequest : AServData
	{
		public AServBundleBoughtRequest()
		{
			cmd = "bundlebought";
		}
	}


	public class AServHelloRequest : AServData
	{
		public string connectionid;
		public int lastmsgnum;

		public AServHelloRequest() : base()
		{
			cmd = "hello";
			connectionid = "";
			lastmsgnum = 0;
		}

		/// <summary>
		/// Chains to the parameterless constructor, so cmd is already "hello" before the defaults
		/// of an empty ID and 0 are replaced.
		/// </summary>
		public AServHelloRequest(string aConnectionID, int aLastMsgNum): this()
		{
			connectionid = aConnectionID;
			lastmsgnum = aLastMsgNum;
		}
	}

	// Client -> Server
	public class AServLoginRequest : AServData
	{
		public string accesstoken;
		public int clientversion;
		public string ticket;
		public List<string> multidataload;
		public IDictionary<string, string> referrer;

		/// <summary>
		/// Only cmd is set here. The token, version, ticket, list and dictionary keep their
		/// defaults until the caller fills them.
		/// </summary>
		public AServLoginRequest() : base()
		{
			cmd = "login";
		}
	}

	public class AServNewAccessTokenRequest : AServData
	{
		public string newtoken;

		public AServNewAccessTokenRequest()
		{
			cmd = "newaccesstoken";
		}
	}

	// Client -> Server
	public class AServSetEnvRequest : AServData
	{
		public string env;

		public AServSetEnvRequest(string aEnv)
		{
			cmd = "setenv";
			env = aEnv;
		}
	}

	// Client -> Server
	public class AServJoinZoneRequest : AServData
	{
		public string zone;

		public AServJoinZoneRequest()
			: base()
		{
			cmd = "joinzone";
		}
	}
	#endregion
}
