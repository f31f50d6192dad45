/*
 * FBMeResponse holds user profile fields as FBData for JSON deserialization; FBMe_WinResponse is
 * an FBAction with no members of its own.
 */
using UnityEngine;


namespace IQ
{
    public class FBMeResponse : FBData
    {
        public ulong id;
        public string email;
        public string first_name;
        public string gender;
        public string last_name;
        public string link;
        public string locale;
        public string name;
        public int timezone;
        public string updated_time;
        public bool verified;
    }

	public class FBMe_WinResponse : FBAction
	{
	}
}
