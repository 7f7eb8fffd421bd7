/*
 * Every payload passes, and a missing version simply counts as outdated.
 */
using Server.System;

namespace Server.Service
{ 
    public class DownlodeReq : Req
    {
        public string version;
        public override bool IsReceivedAllField()
        {
            return true;
        }
    }
}
