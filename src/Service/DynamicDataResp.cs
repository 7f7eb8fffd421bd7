/*
 * Holds the two named dynamic data rows as they were read.
 */
using Server.System;

namespace Server.Service
{
    public class DynamicDataResp : Resp
    {
        public SQL.DynamicData data1;
        public SQL.DynamicData data2;
    }
}
