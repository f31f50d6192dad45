/*
 * Requests to consume a product, claim an award level or queue a message.
 */
using IQ.JSON;

namespace IQ
{
	public interface IRequestManager
	{
		void ConsumeProduct(string aProductID, int aLevel = 1);
		void RequestAwardLevel(int aAwardLevel);
		void AddToQueue(IQSingleMessage aMessage);
	}
}
