/*
 * There are no fields to check, so every request passes.
 */
using Server.System;

namespace Server.Service
{
    public class DynamicDataReq : Req
    {
        public override bool IsReceivedAllField()
        {
            return true;
        }
    }
}
