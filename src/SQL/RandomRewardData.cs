/*
 * Holds the RandomRewardData sheet as a lookup from index to a reward index and its weight.
 */
using Server.Git;

namespace Server.SQL
{
    /*
     * index  = 랜덤 보상의 고유 번호
     * reward = 당첨시 획득하는 Reward.index
     * rate   = 당첨 가중치
     */
    public class RandomRewardData
    {
        public long index { get; set; }
        public long reward { get; set; }
        public int rate { get; set; }
    }

    public class RandomRewardDataExcel
    {
        private Dictionary<long, RandomRewardData> randomRewardData;
        public string sheetName = "RandomRewardData";

        public void init(Sheet data)
        {
            // A new dictionary is made on every init, so the lookup always matches the last sheet
            // loaded.
            randomRewardData = new Dictionary<long, RandomRewardData>(); foreach (var line in data.dicViewer)
            {
                RandomRewardData tmp = new RandomRewardData();
                tmp.index = line.Key;
                // The cell is read through an int cast and then widened to the long field.
                tmp.reward = (int)line.Value["reward"];
                tmp.rate = (int)line.Value["rate"];

                randomRewardData.Add(line.Key, tmp);
            }
        }
    }
}
