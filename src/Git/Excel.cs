/*
 * Builds table data from spreadsheets, publishes it through a git repository and loads it into the
 * server and a PostgreSQL schema. AbstractGit runs a fixed cycle: it pulls the repository (cloning
 * it on first use), lets the subclass produce a string, saves that string as excel.json,
 * compresses it into ProtocolProcessor, syncs the version value with the database, commits and
 * pushes, and then hands matching sheets to the static table objects. ExcelManager reads a
 * workbook into Sheet objects with Aspose.Cells. ExcelSQL turns a list of Sheets into one
 * transaction that drops and rebuilds the excel schema. The public sheets field is the state that
 * DataSet reads.
 */
using NLog;
using Server.System;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Server.Git
{
    /// <summary>
    /// Subclasses supply ChangeScript, and Init is the entry point that runs the steps in order.
    /// The sheets field must be filled before Init reaches DataSet.
    /// </summary>
    public abstract class AbstractGit
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// The working copy lives in an excel folder under the application base directory, and Pull
        /// treats a missing folder as the signal to clone.
        /// </summary>
        private string _repositoryPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "excel");
        public string repositoryPath => _repositoryPath;
        /// <summary>
        /// Checked after each step of Init, and any true value starts the cycle over from Pull.
        /// Init resets it at the top of every pass, so only a value set during the current pass
        /// causes a restart.
        /// </summary>
        public bool isRestart = false;
        /// <summary>
        /// Not assigned in this class. DataSet looks sheets up here by name and throws a
        /// NullReferenceException if this is still null.
        /// </summary>
        public List<Sheet> sheets;
        public Crypto crypto = new Crypto();

        /// <summary>
        /// Returns the string to publish. An empty string makes Push skip the file write, the
        /// compression, the version sync and the git commit.
        /// </summary>
        public abstract string ChangeScript();

        /// <summary>
        /// Loops until one pass gets through Pull, ChangeScript and Push without isRestart being
        /// set, then runs DataSet once. The loop has no retry count.
        /// </summary>
        public void Init() {
            while (true) {
                isRestart = false;
                Pull();
                if (isRestart) continue;
                string excel = ChangeScript();
                if (isRestart) continue;
                Push(excel);
                if (isRestart) continue;
                DataSet();
                break;
            }
        }

        /// <summary>
        /// On the first run the folder is created empty, which git clone accepts as a target. The
        /// local branch is then renamed to main and set to track origin/main, so the later pull and
        /// push origin main have a branch to work with. The pull runs on every call, including
        /// right after a clone.
        /// </summary>
        void Pull() {
            if (!Directory.Exists(_repositoryPath)) {
                Directory.CreateDirectory(_repositoryPath);
                // Clone runs with no working directory set, so the target is passed as the full
                // quoted path.
                RunGit("clone \"" + Statics.remoteUrl + "\" \"" + _repositoryPath + "\"", null);
                RunGit("branch -m main", _repositoryPath);
                RunGit("branch --set-upstream-to=origin/main main", _repositoryPath);
            }
            RunGit("pull", _repositoryPath);
        }
        /// <summary>
        /// GIT_ASKPASS is set to echo so that a credential prompt gets an answer at once instead of
        /// blocking. Stdout and stderr are both read fully before WaitForExit, which avoids a deadlock
        /// when a pipe fills up, and both are logged.
        /// </summary>
        private static void RunGit(string command, string workingDirectory) {
            ProcessStartInfo startInfo = new ProcessStartInfo {
                FileName = "git",                 
                Arguments = command,         
                WorkingDirectory = workingDirectory,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                EnvironmentVariables = {
                    ["GIT_ASKPASS"] = "echo"
                }
            };

            // The exit code is not read. The outcome of a command shows only in the two logged
            // streams, and the caller continues either way.
            using (Process process = new Process()) {
                process.StartInfo = startInfo;
                process.Start();
                Task<string> error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                logger.Info(output);
                logger.Info(error.Result);
            }
        }
        void Push(string excel) {
            if (excel == "") return;

            // StreamWriter overwrites excel.json in full, so the file holds only this call's
            // string.
            using (StreamWriter writer = new StreamWriter(repositoryPath + "/excel.json")) {
                writer.Write(excel);
                logger.Info("save file : " + repositoryPath + "/excel.json");
            }

            // cryptoData is static on ProtocolProcessor, so this replaces the compressed copy for
            // the whole process.
            ProtocolProcessor.cryptoData = crypto.Compress(excel);

            logger.Info("version : " + ProtocolProcessor.version);

            // 버전 정보 체크
            if (ProtocolProcessor.version == "")
            {
                // An empty version means none is known yet, so it is read from the row named
                // version. Otherwise the known value is written back through Update(1, ...).
                ProtocolProcessor.version = Statics.dynamicDataSQL.SelectName("version").value;
                logger.Info("Select version : " + ProtocolProcessor.version);
            }
            else {
                Statics.dynamicDataSQL.Update(1, ProtocolProcessor.version);
                logger.Info("Update version : " + ProtocolProcessor.version);
            }

            // add . stages every change in the working copy, not only excel.json.
            RunGit("add .", repositoryPath);
            RunGit("commit -m \"update excel data\"", repositoryPath);
            RunGit("push origin main", repositoryPath);
        }

        /// <summary>
        /// Walks the directory tree depth-first and returns the full paths of .xlsx files. The
        /// extension check ignores case, so a file named Data.XLSX is included. A subdirectory
        /// whose path equals directoryPath followed by \.git is not searched.
        /// </summary>
        public List<string> GetFiles(string directoryPath, string extension) {
            List<string> result = new List<string>();
            try {
                // 현재 디렉토리에서 확장자가 "*.xlsx"인 파일을 모두 찾음
                string[] xlsxFiles = Directory.GetFiles(directoryPath);
                foreach (string xlsxFile in xlsxFiles) {
                    if (Path.GetExtension(xlsxFile).Equals(".xlsx", StringComparison.OrdinalIgnoreCase)) {
                        result.Add(xlsxFile);
                    }
                }

                // 하위 디렉토리 검색
                string[] subDirectories = Directory.GetDirectories(directoryPath);
                foreach (string subDirectory in subDirectories) {
                    // 만약 하위 디렉토리 이름이 ".git"이라면 넘어감
                    if (subDirectory == directoryPath + @"\.git") {
                        continue;
                    }
                    result.AddRange(GetFiles(subDirectory, extension));
                }
            }
            catch (Exception e) {
                // The exception is caught inside the call for that directory. Files found before
                // it, and files in sibling directories handled by the caller, are still returned.
                logger.Error(e);
            }

            return result;
        }

        /// <summary>
        /// Each of the five static tables is initialized from the first sheet whose name equals its
        /// sheetName. A table with no matching sheet keeps its previous state. For example, if
        /// sheets holds only the sheet named by rewardExcel, only rewardExcel.init runs.
        /// </summary>
        public void DataSet() {
            int index = sheets.FindIndex(n => n.name == Statics.equipmentExcel.sheetName);
            if (index != -1) Statics.equipmentExcel.init(sheets[index]);

            index = sheets.FindIndex(n => n.name == Statics.randomRewardExcel.sheetName);
            if (index != -1) Statics.randomRewardExcel.init(sheets[index]);

            index = sheets.FindIndex(n => n.name == Statics.rewardExcel.sheetName);
            if (index != -1) Statics.rewardExcel.init(sheets[index]);

            index = sheets.FindIndex(n => n.name == Statics.shopItemExcel.sheetName);
            if (index != -1) Statics.shopItemExcel.init(sheets[index]);

            index = sheets.FindIndex(n => n.name == Statics.consumableItemExcel.sheetName);
            if (index != -1) Statics.consumableItemExcel.init(sheets[index]);
        }
    }

    /// <summary>
    /// One worksheet as ExcelLoad fills it. variable holds the column names, dataEnum and type hold
    /// per-column markers in the same column order, and dicViewer maps a row key to that row's cell
    /// values by column name.
    /// </summary>
    public class Sheet
    {
        private string _name;
        private List<string> _variable;
        private List<string> _dataEnum;
        private List<string> _type;
        private Dictionary<long, Dictionary<string, object>> _dicViewer;

        public string name => _name;
        public List<string> variable => _variable;
        public List<string> dataEnum => _dataEnum;
        public List<string> type => _type;
        public Dictionary<long, Dictionary<string, object>> dicViewer => _dicViewer;

        public Sheet(string name, List<string> variable, List<string> dataEnum, List<string> type, Dictionary<long, Dictionary<string, object>> dicViewer) {
            _name = name;
            _variable = variable;
            _dataEnum = dataEnum;
            _type = type;
            _dicViewer = dicViewer;
        }

        /// <summary>
        /// The lists and the outer dictionary are new, but each row dictionary is shared with the
        /// source. Changing a cell value in the copy therefore also changes the original, while
        /// adding or removing rows in the copy does not.
        /// </summary>
        public Sheet(Sheet sheet)
        {
            _name = sheet.name;
            _variable = new List<string>(sheet.variable);
            _dataEnum = new List<string>(sheet.dataEnum);
            _type = new List<string>(sheet.type);
            _dicViewer = new Dictionary<long, Dictionary<string, object>>(sheet.dicViewer);
        }
    }

    class ExcelManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private List<Sheet> _sheets;
        private string _pathFile;
        public List<Sheet> sheets => _sheets;

        /// <summary>
        /// With no file name the path is used as is. Otherwise the two are joined with a backslash,
        /// so path data and file item.xlsx give data\item.xlsx.
        /// </summary>
        public ExcelManager(string path, string file = "") {
            if (file == "") _pathFile = path;
            else _pathFile = path + "\\" + file;
        }

        /// <summary>
        /// Re-reads the workbook on each call, replacing sheets with a new list.
        /// </summary>
        public bool Load() {
            return ExcelLoad(_pathFile);
        }

        /// <summary>
        /// Reads every worksheet of the workbook at _pathFile. Row 0 gives the column names, row 2
        /// the lowercased dataEnum markers and row 3 the lowercased types. Row 1 is not read, and
        /// data starts at row 4.
        /// </summary>
        public bool ExcelLoad(string path)
        {
            // Replaced before loading, so after a failure it holds only the sheets completed
            // before the error.
            _sheets = new List<Sheet>();

            try
            {
                Aspose.Cells.Workbook workbook = new Aspose.Cells.Workbook(_pathFile);
                Aspose.Cells.WorksheetCollection worksheets = workbook.Worksheets;
                for (int i = 0; i < worksheets.Count; i++)
                {
                    List<string> variable = new List<string>();
                    List<string> dataEnum = new List<string>();
                    List<string> type = new List<string>();
                    Dictionary<long, Dictionary<string, object>> dataDictionary = new Dictionary<long, Dictionary<string, object>>();
                    Aspose.Cells.Worksheet worksheet = worksheets[i];
                    // Both values are zero-based indexes of the last cells holding data, so the
                    // loops use <= to include them.
                    int rows = worksheet.Cells.MaxDataRow;
                    int columns = worksheet.Cells.MaxDataColumn;
                    for (int j = 0; j <= columns; j++) {
                        variable.Add((string)worksheet.Cells[0, j].Value);
                        // An empty or non-text cell in row 2 or row 3 makes the cast or ToLower
                        // throw, which ends the whole load with false.
                        type.Add(((string)worksheet.Cells[3, j].Value).ToLower());
                        dataEnum.Add(((string)worksheet.Cells[2, j].Value).ToLower());
                    }
                    // The comparison is case-sensitive, so a first header of Index does not count.
                    bool isIndex = variable[0] == "index";
                    for (int j = 4; j <= rows; j++)
                    {
                        Dictionary<string, object> thisData = new Dictionary<string, object>();
                        for (int k = 0; k <= columns; k++)
                        {
                            // A repeated column name makes Add throw, and the load returns false.
                            thisData.Add(variable[k], worksheet.Cells[j, k].Value);
                        }
                        // Rows are keyed by their first cell when the first header is index, and
                        // otherwise by position: data rows 4, 5 and 6 get keys 0, 1 and 2. A
                        // repeated key makes Add throw and the load return false.
                        dataDictionary.Add(isIndex ? ((int)worksheet.Cells[j, 0].Value) : j - 4, thisData);
                    }
                    Sheet sheet = new Sheet(worksheet.Name, variable, dataEnum, type, dataDictionary);
                    _sheets.Add(sheet);
                }
            }
            catch (Exception e) {
                // Any failure is logged and reported as false instead of propagating.
                logger.Error(e);
                return false;
            }
            
            return true;
        }
    }

    public class ExcelSQL
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        List<Sheet> sheets;

        public ExcelSQL(List<Sheet> sheets) {
            this.sheets = sheets;
        }

        /// <summary>
        /// Rebuilds the excel schema from scratch. Every table is dropped and then recreated from
        /// the current sheets, and all CREATE and INSERT statements go out in one batch, in the same
        /// transaction as the drop.
        /// </summary>
        public void DataUpdate()
        {
            using (var connection = new Npgsql.NpgsqlConnection(Statics.EXCEL_SQL_URL))
            {
                try
                {
                    connection.Open();
                    using var transaction = connection.BeginTransaction();
                    string createPrefix = "CREATE TABLE excel.";
                    string insertPrefix = "INSERT INTO excel.";
                    StringBuilder query;
                    StringBuilder table;
                    StringBuilder data;

                    // The excel schema must already exist, because DROP SCHEMA has no IF EXISTS.
                    // If it is missing, this first statement fails and nothing is rebuilt. CASCADE
                    // removes every table in the schema.
                    ExecuteNonQuery(connection, "DROP SCHEMA excel CASCADE;CREATE SCHEMA excel AUTHORIZATION manager;");

                    query = new StringBuilder();
                    // For each sheet, table collects the CREATE statement and data collects the
                    // INSERT column list. Both skip columns whose dataEnum is client, and the
                    // value loop below skips the same columns, so the values line up with the
                    // columns.
                    for (int i = 0; i < sheets.Count; i++)
                    {
                        table = new StringBuilder();
                        data = new StringBuilder();
                        // data starts as a lone parenthesis, so a length above 1 later means a
                        // column is already written and the next one needs a comma.
                        data.Append("(");



                        table.Append(createPrefix);          
                        table.Append(sheets[i].name);       
                        table.Append("(");                  
                        for (int j = 0; j < sheets[i].variable.Count; j++)
                        {
                            if (sheets[i].dataEnum[j] == "client") {
                                continue;
                            }

                            // Every column after the first one emitted takes a leading comma.
                            if (data.Length > 1)
                            {
                                table.Append(",");
                                data.Append(", ");
                            }

                            // A long column named "index" becomes an auto-increment primary key.
                            if (sheets[i].type[j] == "long" && sheets[i].variable[j] == "index")
                            {
                                table.Append("\"index\" SERIAL PRIMARY KEY");
                                // Written unquoted in the INSERT column list. The cell value for
                                // this column is still inserted explicitly.
                                data.Append("index");
                            }
                            else
                            {
                                switch (sheets[i].type[j])
                                {
                                    case "int":
                                        table.Append($"\"{sheets[i].variable[j]}\" INT ");
                                        break;
                                    case "long":
                                        table.Append($"\"{sheets[i].variable[j]}\" INT8 ");
                                        break;
                                    case "float":
                                        table.Append($"\"{sheets[i].variable[j]}\" FLOAT4 ");
                                        break;
                                    case "string":
                                        table.Append($"\"{sheets[i].variable[j]}\" VARCHAR(255) ");
                                        break;
                                    case "bool":
                                        table.Append($"\"{sheets[i].variable[j]}\" BOOL ");
                                        break;
                                    case "text":
                                        table.Append($"\"{sheets[i].variable[j]}\" TEXT ");
                                        break;
                                    case "enum":
                                        table.Append($"\"{sheets[i].variable[j]}\" INT2 ");
                                        break;
                                    case "json":
                                        table.Append($"\"{sheets[i].variable[j]}\" VARCHAR(255) ");
                                        break;
                                    case "time":
                                        table.Append($"\"{sheets[i].variable[j]}\" timestamp ");
                                        break;
                                    default:
                                        logger.Error("unknown data " + sheets[i].type[j]);
                                        break;
                                }

                                data.Append($"\"{sheets[i].variable[j]}\"");
                            }
                        }
                        table.Append(");\n");
                        data.Append(") VALUES ");

                        var isFirstRow = true;
                        query.Append(table.ToString());
                        // A sheet with no data rows gets its table and no INSERT.
                        if (sheets[i].dicViewer.Count == 0) continue;
                        // For example, a sheet item with columns index (long), name (string) and
                        // icon (client) and one row 1, Sword yields CREATE TABLE
                        // excel.item("index" SERIAL PRIMARY KEY,"name" VARCHAR(255) ); and then
                        // INSERT INTO excel.item(index, "name") VALUES (1, 'Sword');
                        query.Append(insertPrefix);
                        query.Append(sheets[i].name);
                        query.Append(data.ToString());
                        // All rows of a sheet go into one multi-row VALUES list, separated by
                        // commas, in the dictionary's enumeration order.
                        foreach (var row in sheets[i].dicViewer)
                        {
                            if (isFirstRow) isFirstRow = false;
                            else query.Append(", ");
                            query.Append("(");
                            var isFirstValue = true;
                            var size = sheets[i].variable.Count;
                            for (int j = 0; j < size; ++j)
                            {
                                if (sheets[i].dataEnum[j] == "client")
                                {
                                    continue;
                                }

                                if (isFirstValue) isFirstValue = false;
                                else query.Append(", ");
                                // Bool values print as True or False, which PostgreSQL reads as
                                // boolean literals. A float of 1.5 stays 1.5 whatever the server's
                                // culture.
                                switch (sheets[i].type[j]) {
                                    case "int":
                                    case "long":
                                    case "enum":
                                    case "float":
                                    case "bool":
                                        // An empty cell becomes NULL, and numbers use the invariant culture.
                                        query.Append(Convert.ToString(row.Value[sheets[i].variable[j]] ?? "NULL", CultureInfo.InvariantCulture));
                                        break;
                                    case "string":
                                    case "text":
                                    case "json":
                                        // A null cell becomes the empty string '' rather than
                                        // NULL. Single quotes are doubled, so it's is written as
                                        // 'it''s'.
                                        query.Append($"'{row.Value[sheets[i].variable[j]]?.ToString()?.Replace("'", "''")}'");
                                        break;
                                    case "time":
                                        // The cell must hold a DateTime. An empty cell makes the
                                        // cast throw, and the whole transaction rolls back.
                                        query.Append($"'{((DateTime)row.Value[sheets[i].variable[j]]).ToString("yyyy-MM-dd HH:mm:ss")}'");
                                        break;
                                    default:
                                        logger.Error("unknown data value " + sheets[i].type[j]);
                                        continue;
                                }
                            }
                            query.Append(")");
                        }
                        // Separates this sheet's INSERT from the next sheet's CREATE within the
                        // single batch.
                        query.Append(";");
                    }
                    // Commit is reached only if every statement in the batch succeeds.
                    ExecuteNonQuery(connection, query.ToString());
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // Only the message is logged. The transaction is rolled back, so the schema
                    // keeps the tables it had before the drop.
                    logger.Error("Error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Logs the full SQL text, including every inserted value, at Info level before running it.
        /// </summary>
        void ExecuteNonQuery(Npgsql.NpgsqlConnection connection, string query) {
            using (var command = new Npgsql.NpgsqlCommand(query, connection)) {
                logger.Info(query);
                command.ExecuteNonQuery();
            }
        }
    }
}
