/*
 * Sets console logging at Info, loads settings into Statics, syncs the spreadsheet data before the
 * app is built, then routes each POST /{protocol} to ProtocolProcessor (404 when unknown) and
 * serves the spin page.
 */
using NLog;
using Server.Git;
using Server.HTML;
using Server.System;

LogManager.Setup().LoadConfiguration(config => config.ForLogger().FilterMinLevel(NLog.LogLevel.Info).WriteToConsole());

var builder = WebApplication.CreateBuilder(args);
Statics.Init(builder.Configuration);

// 서버를 열기 전에 엑셀 데이터를 동기화한다
new ExcelGit().Init();

var app = builder.Build();

app.MapPost("/{protocol}", async (string protocol, HttpRequest request) =>
{
    string json = await new StreamReader(request.Body).ReadToEndAsync();
    string answer = ProtocolProcessor.Receive(protocol, json);
    return answer == null ? Results.NotFound() : Results.Content(answer, "application/json");
});
app.MapGet("/spin", Spin.Page);
app.MapPost("/spin/random", Spin.Random);

app.Run();
