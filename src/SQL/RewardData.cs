using Server.Git;

namespace Server.SQL
{
    /*
     * index = 보상의 고유 번호
     * 
     * reward_item_type = 보상의 타입
     *      골드 보상    = 1,
     *      무료재화 보상 = 2,
        *   유료재화 보상 = 3,
        *   캐릭터 보상  = 4,
        *   장비 보상    = 5,
        *   소모품 보상  = 6,
        *   기타 보상    = 7
     * return_item = 보상 품목 고유번호 ex) 캐릭터 ID, 장비 ID 등
     * return_count = 보상의 갯수 ex) 골드 = 1000000개 등
     */
    public enum eRewardItemType
    {
        gold = 1,
        freecash = 2,
        paycash = 3,
        character = 4,
        equipment = 5,
        consumable = 6,
        etc = 7
    }

    /// <summary>
    /// One row of the RewardData sheet. What return_item and return_count mean depends on
    /// reward_item_type.
    /// </summary>
    public class RewardData
    {
        public long index { get; set; }
        public eRewardItemType reward_item_type { get; set; }
        public int return_item { get; set; }
        public int return_count { get; set; }

    }

    /// <summary>
    /// Read-only lookup of reward rows, keyed by the sheet's row key. init must run before any
    /// lookup.
    /// </summary>
    public class RewardDataExcel
    {
        private Dictionary<long, RewardData> rewardData;
        public string sheetName = "RewardData";
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for an unknown key.
        /// </summary>
        public RewardData getRewardData(long key)
        {
            return rewardData[key];
        }
        public List<RewardData> getRewardData()
        {
            return rewardData.Values.ToList();
        }

        /// <summary>
        /// Each call replaces the whole table. A duplicate key makes Add throw. The enum cast
        /// accepts any integer.
        /// </summary>
        public void init(Sheet data)
        {
            rewardData = new Dictionary<long, RewardData>(); foreach (var line in data.dicViewer)
            {
                RewardData tmp = new RewardData();
                tmp.index = line.Key;
                tmp.reward_item_type = (eRewardItemType)line.Value["reward_item_type"];
                tmp.return_item = (int)line.Value["return_item"];
                tmp.return_count = (int)line.Value["return_count"];
                 
                rewardData.Add(line.Key, tmp);
            }
        }
    }
}
