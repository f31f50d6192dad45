using IQ.JSON;
using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// Requests users by id and stores the replies in the players model. The first user stored
    /// after login or Reset becomes the own user.
    /// </summary>
    public class IQUserController : ServerController
    {
        public IQUserController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQUserResponse response = (IQUserResponse)aData;

            // An array reply arrives wrapped under "list"; an object reply is the user itself.
            if (response.list != null)
            {
                foreach (IQUserResponse user in response.list)
                    IQ.playersModel.SetUser(user, false, user.type);
            }
            else
            {
                IQ.playersModel.SetUser(response, false, response.type);
            }
        }

        public void User(List<int> aUserIDs, bool aCompact)
        {
            IQUserRequest request = new IQUserRequest();
            request.id = aUserIDs;
            request.compact = aCompact;

            IQSingleMessage msg = new IQSingleMessage("user", request);
            IQ.MakeRequest(msg);
        }
    }
}
