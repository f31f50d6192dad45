/*
 * Creates the app's IFacebookManager, logging first, through FacebookManager's single-instance
 * Create.
 */
using UnityEngine;
using SELRANEX;
using Debug = SELRANEX.Debug;

namespace IQ
{
    public static class FacebookManagerFactory
    {
        public static IFacebookManager Create(IQFront aIQ)
        {
            Debug.Log("-- Creating Facebook official --", Debug.cat.Facebook);
            return FacebookManager.Create(aIQ);
        }
    }
}
