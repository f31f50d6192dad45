/*
 * Receives achievement replies, casts them to IQAchievementsResponse and passes their list to the
 * achievements model.
 */
using UnityEngine;
using IQ.JSON;

namespace IQ
{
  public class IQAchievementsController: ServerController
  {
    public IQAchievementsController(IQFront aIQ) : base(aIQ)
    {
    }

    public override void DataReceived(Data aData)
    {
      IQAchievementsResponse response = (IQAchievementsResponse) aData;
      IQ.achievementsModel.SetAchievements(response.list);
    }
  }
}
