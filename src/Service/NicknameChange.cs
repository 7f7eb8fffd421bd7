using Server.SQL;
using Server.System;
using System.Text.RegularExpressions;

namespace Server.Service
{
    //유저의 닉네임 변경
    public class NicknameChange : AbstractService
    {
        NicknameChangeReq req;

        void SaveSQL()
        {
            Statics.userSQL.SaveChanges();
        }

        public override string Process()
        {
            var user = Statics.userSQL.SelectUuid(req.uuid);
            if (user == null) throw new RuntimeException("Not User", Error.nodata);
            var nkName = req.newNickname;
            var nkNameAllow = @"^[가-힣a-zA-Z0-9\s]*$";
            var defaulknk = Statics.dynamicDataSQL.SelectName("defaultNick").value;

            int cashCost = 0;

            if(nkName == defaulknk)
            {
                throw new RuntimeException("Duplicate nickname", Error.errordata);
            }

            if (!(Regex.IsMatch(nkName, nkNameAllow) && 2 <= nkName.Length && nkName.Length <= 16) || user.nickname == nkName)
            {
                throw new RuntimeException("Nickname not allowed", Error.errordata);
            }
            if(user.nickname == defaulknk)
                cashCost = 0;
            else
                cashCost = int.Parse(Statics.dynamicDataSQL.SelectName("nicknameCash").value); 

            if (!user.buyCash(cashCost))
            {
                throw new RuntimeException("Cache shortage", Error.nogold);
            }
            user.nickname = nkName;

            return makeResp(user);
        }

        public override Protocol ProtocolValue() => Protocol.NicknameChange;

        public override Req Request(string json)
        {
            req = Newtonsoft.Json.JsonConvert.DeserializeObject<NicknameChangeReq>(json);
            return req;
        }

        private string makeResp(User user)
        {
            SaveSQL();

            NicknameChangeResp resp = new NicknameChangeResp();
            resp.status = 200;
            resp.nickname = user.nickname;
            resp.cash = (ulong)(user.free_cash + user.pay_cash);

            return resp.ToJson();
        }


    }
}
