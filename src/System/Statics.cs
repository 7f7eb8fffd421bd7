/*
 * Keeps the process-wide state that requests share. Init copies the two connection strings and the
 * spreadsheet remote from configuration, and Program calls it before the spreadsheet sync. There
 * is one table wrapper for each gamedb table, created when the class is first used. Each
 * spreadsheet lookup stays empty until its init(Sheet) runs.
 */
using Microsoft.Extensions.Configuration;
using Server.SQL;

namespace Server.System
{
    public static class Statics
    {
        public static string SQL_URL;
        public static string EXCEL_SQL_URL;
        public static string remoteUrl;

        /// <summary>
        /// These wrappers are shared by every request, which is why ProtocolProcessor answers
        /// requests one at a time.
        /// </summary>
        public static UserSQL userSQL = new UserSQL();
        public static DynamicDataSQL dynamicDataSQL = new DynamicDataSQL();
        public static DeckInfoSQL deckInfoSQL = new DeckInfoSQL();
        public static DeckUnitInfoSQL deckUnitInfoSQL = new DeckUnitInfoSQL();
        public static EquipmentSQL equipmentSQL = new EquipmentSQL();
        public static ConsumableItemSQL consumableItemSQL = new ConsumableItemSQL();
        public static EtcItemSQL etcItemSQL = new EtcItemSQL();

        public static EquipmentDataExcel equipmentExcel = new EquipmentDataExcel();
        public static RandomRewardDataExcel randomRewardExcel = new RandomRewardDataExcel();
        public static RewardDataExcel rewardExcel = new RewardDataExcel();
        public static ShopItemDataExcel shopItemExcel = new ShopItemDataExcel();
        public static ConsumableItemDataExcel consumableItemExcel = new ConsumableItemDataExcel();

        /// <summary>
        /// Reads the connection strings and the spreadsheet remote from the app's configuration.
        /// </summary>
        public static void Init(IConfiguration configuration)
        {
            // GetConnectionString reads the ConnectionStrings section of the configuration and
            // gives null for a missing name.
            SQL_URL = configuration.GetConnectionString("SQL_URL");
            EXCEL_SQL_URL = configuration.GetConnectionString("EXCEL_SQL_URL");
            // This is a top-level key; the test fixture overwrites it after Init.
            remoteUrl = configuration["remoteUrl"];
        }
    }
}
