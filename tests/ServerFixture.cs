/*
 * Brings the server up once for every test in the "server" collection, which xUnit runs one test
 * at a time against one shared fixture. The constructor needs a bash script, stubs/remote.sh, to
 * build a bare remote in a temp path. It then deletes any old clone and runs the sync. The static
 * helpers run processes, send protocols and create accounts.
 */
using System.Diagnostics;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Server.Git;
using Server.System;
using Xunit;

namespace Server.Tests;

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }

/// <summary>
/// Starts as the program does: settings from appsettings.json, then the spreadsheet sync, here
/// against a new remote made by stubs/remote.sh and a new clone.
/// </summary>
public class ServerFixture
{
    public static readonly string root = FindRoot();
    /// <summary>
    /// A new name for each run, so no earlier remote is reused.
    /// </summary>
    public readonly string remote = Path.Combine(Path.GetTempPath(), "remote-" + Guid.NewGuid().ToString("N") + ".git");
    /// <summary>
    /// Takes the clone path from ExcelGit itself, so the fixture deletes exactly the folder Init
    /// clones into.
    /// </summary>
    public readonly string clone = new ExcelGit().repositoryPath;

    public ServerFixture()
    {
        Statics.Init(new ConfigurationBuilder().AddJsonFile(Path.Combine(root, "src", "appsettings.json")).Build());
        // Must be set before Init, which clones from this remote.
        Statics.remoteUrl = remote;
        Run(root, "bash", "stubs/remote.sh", remote);
        // Removing an old clone makes Init start from a fresh clone of the new remote.
        if (Directory.Exists(clone)) Directory.Delete(clone, true);
        new ExcelGit().Init();
    }

    static string FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "stubs", "remote.sh"))) dir = dir.Parent;
        return dir.FullName;
    }

    public static string Run(string workingDirectory, string file, params string[] args)
    {
        var info = new ProcessStartInfo(file, args) { WorkingDirectory = workingDirectory, RedirectStandardOutput = true };
        using var process = Process.Start(info);
        // Reading all output before WaitForExit keeps a full pipe from stalling the child. A
        // non-zero exit fails the test.
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        Assert.Equal(0, process.ExitCode);
        return output;
    }

    public static JObject Call(string protocol, object req)
    {
        // Only for known protocols: Receive returns null for others, which JObject.Parse cannot
        // read.
        return JObject.Parse(ProtocolProcessor.Receive(protocol, JsonConvert.SerializeObject(req)));
    }

    public static JObject NewUser()
    {
        // A fresh mail with an empty uuid makes Login create a new account.
        return Call("Login", new { mail = Guid.NewGuid() + "@test", uuid = "" });
    }
}
