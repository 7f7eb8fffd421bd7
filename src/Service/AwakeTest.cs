/*
 * Answers the test protocol with a bare status 200, whatever the request holds.
 */
using Server.System;
using Newtonsoft.Json;

namespace Server.Service
{
    //테스트용
    public class AwakeTest : AbstractService
    {
        AwakeTestReq req;

        public override string Process()
        {
            return makeResp();
        }

        public override Protocol ProtocolValue() => Protocol.Test;

        public override Req Request(string json)
        {
            req = JsonConvert.DeserializeObject<AwakeTestReq>(json);
            return req;
        }

        private string makeResp()
        {
            AwakeTestResp resp = new AwakeTestResp();
            resp.status = 200;

            // Serialized through Resp.ToJson, like every service reply here.
            return resp.ToJson();
        }
    }
}
