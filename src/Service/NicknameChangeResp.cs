/*
 * Returns the new nickname and the remaining free plus paid cash.
 */
using Server.System;

namespace Server.Service
{
    public class NicknameChangeResp : Resp
    {
        public string   nickname;
        public ulong    cash;

    }
}
