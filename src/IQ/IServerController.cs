/*
 * Receives server data, either alone or together with its Message.
 */
namespace IQ
{
	public interface IServerController
	{
		void DataReceived (Data aData);

		void DataReceived (Data aData, Message aMessage);
	}
}
