/*
 * Holds the ConsumableItemData sheet as a lookup keyed by the sheet's index, keeping only the name
 * column.
 */
using Server.Git;

namespace Server.SQL
{
    /*
     * index = 소모품의 고유 번호 (ConsumableItem.consumable_item_data_id)
     * name  = 소모품 이름
     */
    public class ConsumableItemData
    {
        public long index { get; set; }
        public string name { get; set; }
    }

    public class ConsumableItemDataExcel
    {
        private Dictionary<long, ConsumableItemData> consumableItemData;
        public string sheetName = "ConsumableItemData";

        public void init(Sheet data)
        {
            // Each call starts a new dictionary, so rows removed from the sheet are gone after the
            // next init.
            consumableItemData = new Dictionary<long, ConsumableItemData>(); foreach (var line in data.dicViewer)
            {
                ConsumableItemData tmp = new ConsumableItemData();
                tmp.index = line.Key;
                tmp.name = (string)line.Value["name"];

                consumableItemData.Add(line.Key, tmp);
            }
        }
    }
}
