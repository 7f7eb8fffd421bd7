/*
 * Returns the dynamic data rows named test1 and test2, whatever the request holds.
 */
using Server.System;
using Newtonsoft.Json;

namespace Server.Service
{
    public class DynamicData : AbstractService
    {
        DynamicDataReq req;

        public override string Process()
        {
            // The rows are read anew from the dynamic data context on each call.
            var test1 = Statics.dynamicDataSQL.SelectName("test1");
            var test2 = Statics.dynamicDataSQL.SelectName("test2");
            return makeResp(test1, test2);
        }

        public override Protocol ProtocolValue() => Protocol.DynamicData;

        public override Req Request(string json)
        {
            req = JsonConvert.DeserializeObject<DynamicDataReq>(json);
            return req;
        }

        /// <summary>
        /// Qualified as SQL.DynamicData because this service class has the same name.
        /// </summary>
        private string makeResp(SQL.DynamicData data1, SQL.DynamicData data2)
        {
            DynamicDataResp resp = new DynamicDataResp();
            resp.status = 200;
            resp.data1 = data1;
            resp.data2 = data2;

            return resp.ToJson();
        }
    }
}
