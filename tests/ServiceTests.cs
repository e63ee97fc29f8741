/*
 * The jobs that reach a server or a panel beside the game: the analytics upload to the collection
 * server's stand-in, the developer backdoor, and the debug server.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so each test gets its own
/// listener and queue.
/// </summary>
public class AnalyticsTests : IDisposable
{
    /// <summary>
    /// The listener's callback and the test thread both use this queue, hence a ConcurrentQueue.
    /// </summary>
    readonly ConcurrentQueue<Dictionary<string, string>> received = new ConcurrentQueue<Dictionary<string, string>>();
    readonly HttpListener server;
    readonly int port;

    public AnalyticsTests()
    {
        // Binding a loopback listener to port 0 gets a free port number. The listener stops before
        // the analytics server takes the port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = AnalyticsServer.Start(port, received.Enqueue);
        PointAnalyticsAt("http://127.0.0.1:" + port);
    }

    public void Dispose()
    {
        server.Close();
        // Clearing the variable removes the redirect for the tests that follow.
        Environment.SetEnvironmentVariable("WWW_URL_REWRITE", null);
    }

    static void PointAnalyticsAt(string address)
    {
        // The variable maps OGKey.OGAnalyticsUrl to the local address in the form "url=address".
        Environment.SetEnvironmentVariable("WWW_URL_REWRITE", OGKey.OGAnalyticsUrl + "=" + address);
    }

    [Fact]
    public void NewSessionPostsTheMergedRecordWithItsEvents()
    {
        World.Start();
        var values = new List<AnalyticsAutoDB.Event.Value> { new AnalyticsAutoDB.Event.Value("stage", 3) };
        TechMgr.Analytics.LogEvent("match_won", values);
        World.Run(2f);
        Host.Pause(true);
        // Setting the pause time 31 minutes back before resuming makes the resume a new session.
        // That posts the previous record, whose length is the 2 s of frames run above.
        TechMgr.Analytics.m_autoDb.lastAppPausedAt = DateTime.UtcNow.AddMinutes(-31);
        Host.Pause(false);
        // The answer comes over the network, so the wait is in real time while frames step.
        World.UntilAnswered(() => TechMgr.Analytics.m_autoDb.numOfTimesDataUploaded == 1, "the upload");

        Dictionary<string, string> form;
        Assert.True(received.TryDequeue(out form));
        Assert.Equal("tablefull_" + TechMgr.Stats.db.userGuid, form["key"]);
        Assert.Equal("tablefull", form["sku"]);
        string json = form["jsonData"];
        Assert.Contains("\"ModeType\":\"NotSetYet\"", json);
        Assert.Contains("\"name\":\"match_won\"", json);
        Assert.Contains("\"key\":\"stage\",\"value\":3", json);
        Assert.Contains("\"sessionLengthInSecs\":2", json);
        Assert.Equal(1, TechMgr.Analytics.m_autoDb.numOfSessions);
    }

    [Fact]
    public void RefusedPostStillFreesTheNextOne()
    {
        World.Start();
        // A post to "/elsewhere" reaches no handler, yet numOfTimesDataUploaded still rises to 1
        // and nothing is queued. The next post to the right address goes through.
        PointAnalyticsAt("http://127.0.0.1:" + port + "/elsewhere");
        TechMgr.Analytics.PostDataToServer();
        World.UntilAnswered(() => TechMgr.Analytics.m_autoDb.numOfTimesDataUploaded == 1, "the refused upload");
        Assert.Empty(received);

        PointAnalyticsAt("http://127.0.0.1:" + port);
        TechMgr.Analytics.PostDataToServer();
        World.UntilAnswered(() => TechMgr.Analytics.m_autoDb.numOfTimesDataUploaded == 2, "the next upload");
        Assert.Single(received);
    }
}

public class BackdoorTests
{
    [Fact]
    public void KnobAuthorizesOnceAndPluginEntriesRun()
    {
        World.Start();
        OGBackdoor backdoor = TechMgr.Backdoor;
        // Two knob taps open the backdoor. Entries are then run by their labels, and Status shows
        // each result.
        backdoor.OnKnobTap();
        backdoor.OnKnobTap();
        backdoor.OnEntryTap("Has Video");
        Assert.Equal("Has Video True", backdoor.Status);
        backdoor.OnEntryTap("[ OGAd ] Enable/Disable Logs");
        Assert.Equal("AdMgr Log Enabled = True", backdoor.Status);

        backdoor.OnEntryTap("Log Event");
        Assert.Equal("OGBackdoor_test", Assert.Single(TechMgr.Analytics.m_autoDb.events).name);
        backdoor.OnEntryTap("Enter Player Name");
        backdoor.OnTextInput("Ann");
        Assert.Equal("Ann", TechMgr.Analytics.m_autoDb.playerName);

        HomeScene home = World.Find<HomeScene>();
        backdoor.OnEntryTap("Restart Scenes");
        World.Run(0.2f);
        // After the restart the old HomeScene compares equal to null under Unity's equality, which
        // means it was destroyed. A new home screen is shown in its place.
        Assert.True(home == null);
        Assert.True(World.Find<HomeScene>().m_canvas.activeSelf);
    }
}

public class DebugServerTests
{
    [Fact]
    public void ListsTheSceneObjectsAndRefusesUnknownPaths()
    {
        World.Start();
        using (var client = new HttpClient())
        {
            string list = Get(client, "/object/list.json", HttpStatusCode.OK);
            Assert.StartsWith("[", list);
            Assert.Contains("\"GameMgr\"", list);
            Assert.Contains("\"HomeScene\"", list);
            Get(client, "/object/none.json", HttpStatusCode.NotFound);
        }
    }

    /// <summary>Asks while frames run, since the route answers from the server's Update.</summary>
    static string Get(HttpClient client, string path, HttpStatusCode expected)
    {
        // The request starts before frames step because the route answers from Update. Result is
        // read only once the task has completed.
        Task<HttpResponseMessage> answer = client.GetAsync("http://127.0.0.1:55055" + path);
        World.UntilAnswered(() => answer.IsCompleted, "the debug server");
        Assert.Equal(expected, answer.Result.StatusCode);
        return answer.Result.Content.ReadAsStringAsync().Result;
    }
}
