/*
 * Plain classes mirroring an invitable-friend JSON object: a name and id, and a picture whose data
 * holds its url and a silhouette flag.
 */
using UnityEngine;


namespace IQ
{
    public class InvitableFriend
    {
        public InvitableFriendPicture picture;
        public string name;
        public string id;
    }

    public class InvitableFriendPicture
    {
        public InvitableFriendPictureInfo data;
    }

    public class InvitableFriendPictureInfo
    {
        public bool is_silhouette;
        public string url;
    }
}
