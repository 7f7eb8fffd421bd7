/*
 * Adds no fields; the reply holds only what Resp carries.
 */
using Server.System;

namespace Server.Service
{
    public class AwakeTestResp : Resp
    {

    }
}
