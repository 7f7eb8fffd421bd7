using Newtonsoft.Json;

namespace Server.System
{
    /// <summary>
    /// One service per protocol. ProtocolProcessor makes a new object for each request, calls
    /// Request with the posted JSON, checks IsReceivedAllField on the request it returns, then
    /// calls Process for the answer.
    /// </summary>
    public abstract class AbstractService
    {
        public abstract string Process();
        public abstract Protocol ProtocolValue();
        public abstract Req Request(string json);
    }

    public abstract class Req
    {
        public abstract bool IsReceivedAllField();
    }

    public class Resp
    {
        public int status;

        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }

    public enum Protocol
    {
        Test,
        Login,
        DynamicData,
        Downlode,
        NicknameChange,
        BuyShopItem,
        DeckChange,
        EquipChange
    }

    /// <summary>
    /// 에러 응답의 status 값
    /// </summary>
    public enum Error
    {
        errordata = 400,
        nogold = 402,
        nodata = 404
    }

    public class RuntimeException : Exception
    {
        public Error error { get; }

        public RuntimeException(string message, Error error) : base(message)
        {
            this.error = error;
        }
    }
}
