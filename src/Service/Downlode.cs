/*
 * Sends the stored cryptoData only to clients whose version string differs from
 * ProtocolProcessor.version, and a matching client gets empty data. Every reply carries the server
 * version.
 */
using Newtonsoft.Json;
using Server.System;

namespace Server.Service
{
    public class Downlode : AbstractService
    {
        DownlodeReq req;

        public override string Process()
        {
            // A missing version is null and compares unequal, so such clients receive the data.
            if (req.version == ProtocolProcessor.version)
                return makeResp("");
            return makeResp(ProtocolProcessor.cryptoData);
        }

        public override Protocol ProtocolValue() => Protocol.Downlode;

        public override Req Request(string json)
        {
            req = JsonConvert.DeserializeObject<DownlodeReq>(json);
            return req;
        }

        private string makeResp(string data)
        {
            DownlodeResp resp = new DownlodeResp();
            resp.data = data;
            resp.version = ProtocolProcessor.version;
            resp.status = 200;
            return resp.ToJson();
        }
    }
}
