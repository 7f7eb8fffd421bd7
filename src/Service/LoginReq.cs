/*
 * Fails only when mail and uuid are both absent. Empty strings pass and are sorted out in Login.
 */
using Server.System;

namespace Server.Service
{
    public class LoginReq : Req
    {
        public string mail;
        public string uuid;

        public override bool IsReceivedAllField()
        {
            if (mail == null && uuid == null)
                return false;
            return true;
        }
    }
}
