/*
 * data is empty for an up-to-date client, and version is the server's.
 */
using Server.System;

namespace Server.Service
{
    public class DownlodeResp : Resp
    {
        public string data;
        public string version;
    }
}
