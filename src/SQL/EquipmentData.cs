/*
 * Holds the EquipmentData sheet as a lookup from index to the equipment's part.
 */
using Server.Git;

namespace Server.SQL
{
    /*
     * index = 장비의 고유 번호
     * part  = 장착 부위 (0 ~ 5), DeckUnitInfo.equip0_id ~ equip5_id 에 대응
     */
    public class EquipmentData
    {
        public long index { get; set; }
        public int part { get; set; }
    }

    public class EquipmentDataExcel
    {
        private Dictionary<long, EquipmentData> equipmentData;
        public string sheetName = "EquipmentData";
        /// <summary>
        /// The Dictionary indexer throws KeyNotFoundException for an index that is not in the
        /// sheet, and NullReferenceException before init has run.
        /// </summary>
        public EquipmentData getEquipmentData(long key)
        {
            return equipmentData[key];
        }

        public void init(Sheet data)
        {
            equipmentData = new Dictionary<long, EquipmentData>(); foreach (var line in data.dicViewer)
            {
                EquipmentData tmp = new EquipmentData();
                tmp.index = line.Key;
                tmp.part = (int)line.Value["part"];

                equipmentData.Add(line.Key, tmp);
            }
        }
    }
}
