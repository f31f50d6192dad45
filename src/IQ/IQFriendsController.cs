/*
 * For each user in a friends reply, adds the user to the players model when GetPlayer finds none,
 * then registers the user as a friend.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQFriendsController : ServerController
  {
    public IQFriendsController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQFriendsResponse response = (IQFriendsResponse) aData;

      foreach (IQUserResponse user in response.list)
      {
        Player p = IQ.playersModel.GetPlayer(user.id, false);
        if (p == null)
          p = IQ.playersModel.AddPlayer(user, false, user.type);

          IQ.playersModel.AddFriend(user);
      }
    }
  }
}
