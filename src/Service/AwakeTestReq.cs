/*
 * Accepts every test request, since it has no fields to check.
 */
using Server.System;

namespace Server.Service
{
    public class AwakeTestReq : Req
    {
        public override bool IsReceivedAllField()
        {
            return true;
        }
    }
}
