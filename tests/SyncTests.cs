/*
 * Follows the spreadsheet sync across simulated restarts. It reads results from the database, from
 * the bare remote's history and through Downlode. First it checks the start done by the fixture.
 * Then it restarts with unchanged data and expects the version to stay the same. Next it pushes an
 * edited workbook and expects a new version and new tables. Last it pushes a bad cell and expects
 * the earlier tables to stay.
 */
using System.Globalization;
using System.IO.Compression;
using System.Text;
using ClosedXML.Excel;
using Npgsql;
using Server.Git;
using Server.System;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests;

[Collection("server")]
public class SyncTests
{
    readonly ServerFixture server;
    public SyncTests(ServerFixture server) { this.server = server; }

    static object Scalar(string query)
    {
        using var connection = new NpgsqlConnection(Statics.EXCEL_SQL_URL);
        connection.Open();
        using var command = new NpgsqlCommand(query, connection);
        return command.ExecuteScalar();
    }

    /// <summary>
    /// Counts commits on main in the bare remote; each sync that publishes a changed excel.json
    /// adds one.
    /// </summary>
    int RemoteCommits() => int.Parse(Run(root, "git", "--git-dir", server.remote, "rev-list", "--count", "main"));

    static string Decompress(string data)
    {
        // Undoes Crypto.Compress: Base64 decode, then GZip decompress.
        using var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(data)), CompressionMode.Decompress);
        return new StreamReader(gzip, Encoding.UTF8).ReadToEnd();
    }

    static void Restart()
    {
        // Clearing both fields acts like a fresh process, so Init cannot rely on data already
        // served in memory.
        ProtocolProcessor.version = "";
        ProtocolProcessor.cryptoData = null;
        new ExcelGit().Init();
    }

    [Fact]
    public void Sync_publishes_then_keeps_or_renews_the_version()
    {
        // 첫 시작: excel.json 이 원격에 커밋되고, 버전이 1번 행에, 시트가 excel 스키마에 들어간다
        string published = Run(root, "git", "--git-dir", server.remote, "show", "main:excel.json");
        Assert.Equal(File.ReadAllText(Path.Combine(server.clone, "excel.json")), published);
        Assert.Equal(2, RemoteCommits());
        string version = ProtocolProcessor.version;
        Assert.NotEqual("", version);
        // The published version is kept in the dynamic_data row with id 1.
        Assert.Equal(version, Scalar("SELECT value FROM gamedb.dynamic_data WHERE id = 1"));
        Assert.Equal(7L, Scalar("SELECT count(*) FROM excel.rewarddata"));
        Assert.Equal(6L, Scalar("SELECT count(*) FROM excel.equipmentdata"));
        Assert.Equal(0L, Scalar("SELECT count(*) FROM information_schema.columns WHERE table_schema = 'excel' AND column_name IN ('desc', 'icon', 'name') AND table_name <> 'consumableitemdata'"));
        Assert.Equal(1000, Statics.rewardExcel.getRewardData(1).return_count);

        // 같은 데이터로 재시작: 버전도 원격 커밋도 그대로
        Restart();
        // The version was cleared by Restart yet comes back the same, so an unchanged excel.json
        // keeps the stored version.
        Assert.Equal(version, ProtocolProcessor.version);
        Assert.Equal(2, RemoteCommits());

        // 통합 문서를 바꿔 올리고 재시작: 새 버전과 새 데이터
        string work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Run(root, "git", "clone", "-q", server.remote, work);
        using (var workbook = new XLWorkbook(Path.Combine(work, "GameData.xlsx")))
        {
            // Row 5 is the first data row after the four header rows; column 3 holds rate, checked
            // below for index 1.
            workbook.Worksheet("RandomRewardData").Cell(5, 3).Value = 75;
            // 데이터 행이 없는 시트, 첫 열이 client 이고 index 가 첫 열이 아닌 시트 (빈 int 칸, 소수)
            workbook.AddWorksheet("EmptyData").Cell(1, 1).InsertData(new[] { new[] { "index" }, new[] { "" }, new[] { "all" }, new[] { "long" } });
            workbook.AddWorksheet("OrderData").Cell(1, 1).InsertData(new[] {
                new object[] { "memo", "rate", "index", "amount" }, new object[] { "", "", "", "" },
                new object[] { "client", "all", "all", "all" }, new object[] { "string", "float", "long", "int" },
                new object[] { "a", 0.5, 1, null } });
            workbook.Save();
        }
        Run(work, "git", "commit", "-qam", "rate 75");
        Run(work, "git", "push", "-q", "origin", "main");
        var culture = CultureInfo.CurrentCulture;
        // With a comma decimal separator, 0.5 must still be stored as 0.5.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");   // 소수점이 쉼표인 서버
        try { Restart(); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.NotEqual(version, ProtocolProcessor.version);
        // From 2 to 4 commits: the pushed workbook plus one republished excel.json.
        Assert.Equal(4, RemoteCommits());
        Assert.Equal(75, Scalar("SELECT rate FROM excel.randomrewarddata WHERE index = 1"));
        Assert.Equal(0L, Scalar("SELECT count(*) FROM excel.emptydata"));
        Assert.Equal(true, Scalar("SELECT rate = 0.5 AND amount IS NULL FROM excel.orderdata WHERE index = 1"));

        var downlode = Call("Downlode", new { version });
        Assert.Equal(ProtocolProcessor.version, (string)downlode["version"]);
        Assert.Equal(File.ReadAllText(Path.Combine(server.clone, "excel.json")), Decompress((string)downlode["data"]));
        Assert.Contains("\"rate\":75", Decompress((string)downlode["data"]));

        // A client that already has the current version gets empty data.
        Assert.Equal("", (string)Call("Downlode", new { version = ProtocolProcessor.version })["data"]);

        // 잘못된 칸이 있는 통합 문서: excel 스키마는 이전 테이블을 그대로 둔다
        Run(work, "git", "pull", "-q");
        using (var workbook = new XLWorkbook(Path.Combine(work, "GameData.xlsx")))
        {
            workbook.Worksheet("OrderData").Cell(5, 4).Value = "x";
            workbook.Save();
        }
        Run(work, "git", "commit", "-qam", "bad cell");
        Run(work, "git", "push", "-q", "origin", "main");
        Restart();
        // A text value in the int column leaves the earlier tables in place, so rate is still 75.
        Assert.Equal(75, Scalar("SELECT rate FROM excel.randomrewarddata WHERE index = 1"));
    }
}
