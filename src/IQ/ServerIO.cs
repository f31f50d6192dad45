/*
 * Connection contract for sending messages, closing, setting an encryption key, and reporting
 * online state and connection changes.
 */
using System;

namespace IQ
{
	public interface ServerIO
	{
		void MakeRequest(Message aMessage);
		void CloseConnection();

		void SetEncryption(int aCryptKey);
		bool EnableMessageHandlers { get; set; }

		bool IsOnline { get; }

        Action<bool> ServerConnectedEvent { get; set; }
	}
}
