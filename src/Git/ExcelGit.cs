using Newtonsoft.Json;
using Server.System;

namespace Server.Git
{
    /// <summary>
    /// The spreadsheet repository of the game tables: every .xlsx in the clone becomes sheets, and
    /// their JSON is published as excel.json.
    /// </summary>
    public class ExcelGit : AbstractGit
    {
        /// <summary>
        /// A changed JSON gets a new version. "" (nothing to publish) is returned only when the
        /// JSON matches excel.json and the compressed data is already served; otherwise the excel
        /// schema is rebuilt and the JSON returned.
        /// </summary>
        public override string ChangeScript()
        {
            sheets = new List<Sheet>();
            foreach (string file in GetFiles(repositoryPath, ".xlsx").OrderBy(n => n, StringComparer.Ordinal))
            {
                ExcelManager excelManager = new ExcelManager(file);
                if (excelManager.Load()) sheets.AddRange(excelManager.sheets);
            }

            string excel = JsonConvert.SerializeObject(sheets);
            string path = Path.Combine(repositoryPath, "excel.json");
            bool isChanged = !File.Exists(path) || File.ReadAllText(path) != excel;
            if (!isChanged && ProtocolProcessor.cryptoData != null) return "";
            if (isChanged) ProtocolProcessor.version = DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");

            new ExcelSQL(sheets).DataUpdate();
            return excel;
        }
    }
}
