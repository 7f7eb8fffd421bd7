using NLog;
using Server.Service;

namespace Server.System
{
    public class ProtocolProcessor
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The published spreadsheet data version. It stays "" until AbstractGit sets it.
        /// </summary>
        public static string version = "";
        public static string cryptoData;

        /// <summary>
        /// Each service is registered under its ProtocolValue() name.
        /// </summary>
        private static readonly Dictionary<string, Func<AbstractService>> services = new Func<AbstractService>[] {
            () => new AwakeTest(),
            () => new Login(),
            () => new Service.DynamicData(),
            () => new Downlode(),
            () => new NicknameChange(),
            () => new BuyShopItem(),
            () => new DeckChange(),
            () => new EquipChange(),
        }.ToDictionary(create => create().ProtocolValue().ToString());

        /// <summary>
        /// Answers one request, or null when the protocol is unknown. Statics holds one DbContext
        /// per table, so requests are handled one at a time.
        /// </summary>
        public static string Receive(string protocol, string json)
        {
            if (!services.TryGetValue(protocol, out var create)) return null;
            lock (services)
            {
                AbstractService service = create();
                try
                {
                    if (!service.Request(json).IsReceivedAllField())
                        throw new RuntimeException("Not received all field", Error.errordata);
                    return service.Process();
                }
                catch (RuntimeException e)
                {
                    logger.Info(protocol + " : " + e.Message);
                    Resp resp = new Resp();
                    resp.status = (int)e.error;
                    return resp.ToJson();
                }
            }
        }
    }
}
