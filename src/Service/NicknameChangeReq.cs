/*
 * Fails on an empty uuid or an absent newNickname. An empty name passes here and fails the length
 * check later.
 */
using Server.System;

namespace Server.Service
{
    public class NicknameChangeReq : Req
    {
        public string   uuid;
        public string   newNickname;
        public override bool IsReceivedAllField()
        {
            if (uuid == "" || newNickname == null)
                return false;
            
            return true;
        }
    }
}
