/*
 * Holds the shop table loaded from a sheet. Each row names a currency type, a price and the reward
 * id that BuyShopItem grants through ItemManager.addReward.
 */
using Server.Git;
using System.ComponentModel.DataAnnotations;

namespace Server.SQL
{
    /*
     * index = 상점 정보의 고유 번호
     * 
     * buy_type = 상품의 구매 타입
     *      골드 구매    = 1,
     *      유료재화 구매 = 2,
     *      무료구매     = 3
     * buy = 상품의 구매시 소비하는 재화의 수
     * reward = 구매시 획득하는 Reward.index
     * 
     */
    public enum eBuyType
    {
        gold = 1,
        cash = 2,
        /// <summary>
        /// BuyShopItem charges nothing for this type.
        /// </summary>
        money = 3
    }

    public class ShopItemData
    {
        [Key]
        public long index { get; set; }
        public eBuyType buy_type { get; set; }
        public int buy { get; set; }
        /// <summary>
        /// Index into the reward table; 0 grants nothing.
        /// </summary>
        public long reward { get; set; }
    }


    public class ShopItemDataExcel
    {
        private Dictionary<long, ShopItemData> shopItemData;
        public string sheetName = "ShopItemData";
        public ShopItemData getShopItemData(long key)
        {
            // Throws KeyNotFoundException for an unknown index.
            return shopItemData[key];
        }
        public List<ShopItemData> getShopItemData()
        {
            return shopItemData.Values.ToList();
        }

        public void init(Sheet data)
        {
            // Rebuilds the dictionary on every call, and a repeated row key makes Add throw
            // ArgumentException.
            shopItemData = new Dictionary<long, ShopItemData>(); foreach (var line in data.dicViewer)
            {
                ShopItemData tmp = new ShopItemData();
                tmp.index = line.Key;
                tmp.buy_type = (eBuyType)line.Value["buy_type"];
                tmp.buy = (int)line.Value["buy"];
                tmp.reward = (int)line.Value["reward"];
                 
                shopItemData.Add(line.Key, tmp);
            }
        }
    }
}
