/*
 * Renames a user after checks, charging cash unless the current nickname is still the default one.
 * The checks run before payment, and the nickname is set only after buyCash succeeds. makeResp
 * saves the user before replying.
 */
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
            var newNickname = req.newNickname;
            // Allows Hangul syllables, Latin letters, digits and whitespace; the length check
            // below rejects the empty match.
            var nicknamePattern = @"^[가-힣a-zA-Z0-9\s]*$";
            var defaultNickname = Statics.dynamicDataSQL.SelectName("defaultNick").value;

            int cashCost = 0;

            if(newNickname == defaultNickname)
            {
                throw new RuntimeException("Duplicate nickname", Error.errordata);
            }

            // Example: "ab" passes, while "a" and "ab!" fail, and so does the user's current
            // nickname.
            if (!(Regex.IsMatch(newNickname, nicknamePattern) && 2 <= newNickname.Length && newNickname.Length <= 16) || user.nickname == newNickname)
            {
                throw new RuntimeException("Nickname not allowed", Error.errordata);
            }
            // The first rename away from the default is free. Later ones cost the nicknameCash
            // value, and int.Parse throws if that value is not a whole number.
            if(user.nickname == defaultNickname)
                cashCost = 0;
            else
                cashCost = int.Parse(Statics.dynamicDataSQL.SelectName("nicknameCash").value); 

            // buyCash(0) returns true with no change.
            if (!user.buyCash(cashCost))
            {
                throw new RuntimeException("Cash shortage", Error.nogold);
            }
            user.nickname = newNickname;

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
