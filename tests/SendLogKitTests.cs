/*
 * Checks SendLogKit end to end by running a real HttpListener on a fixed local URL and asserting
 * on the headers and body of the single request a post sends. Each test sets the platform,
 * initializes, waits for a request on a background task, then posts; xUnit builds a fresh instance
 * per test, so the listener starts and closes around each one.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using brameren.SendLog;
using UnityEngine;
using Xunit;

// One class, as SendLogKit.sendLog and Application.platform are static.
public class SendLogKitTests : IDisposable
{
    const string Url = "http://127.0.0.1:18765/log/";
    readonly HttpListener listener = new HttpListener { Prefixes = { Url } };

    public SendLogKitTests()
    {
        listener.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }

    // Starts the game on the platform, runs post and gives what reached the listener.
    Task<(NameValueCollection Headers, string Body)> Post(RuntimePlatform platform, Action post)
    {
        Application.platform = platform;
        SendLogKit.Initialize("app", "env", "device", Url);
        // GetContext blocks until a request arrives, so it runs on a pool thread while post runs
        // on the caller's.
        var received = Task.Run(() =>
        {
            var context = listener.GetContext();
            var body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.Close();
            return (context.Request.Headers, body);
        });
        post();
        return received;
    }

    [Fact]
    public async Task AndroidPostsOneKeyAndMessage()
    {
        var (headers, body) = await Post(RuntimePlatform.Android, () => SendLogKit.PostLog("a|b", "x\ny", "tag", LOGLEVEL.ERROR));
        // The pipe in the key becomes an underscore, the newline in the message a space, and each
        // entry ends with a newline; ERROR goes out as level 3.
        Assert.Equal("a_b|x y\n", body);
        Assert.Equal("app env device tag 3", string.Join(" ", headers["X-App"], headers["X-Env"], headers["X-Device"], headers["X-Tag"], headers["X-Level"]));
    }

    [Fact]
    public async Task IPhonePostsLogDataThroughInternal()
    {
        var data = new LogData { { "first", "1" }, { "second", null } };
        var (_, body) = await Post(RuntimePlatform.IPhonePlayer, () => SendLogKit.PostLog(data, "tag", LOGLEVEL.DEBUG));
        Assert.Equal("first|1\nsecond|(null)\n", body);
    }

    [Fact]
    public async Task LinuxPlayerHasNoBackend()
    {
        // Clears any backend a previous test left in the static field, so LinuxPlayer's own
        // initialization decides it.
        SendLogKit.sendLog = null;
        var error = Console.Error;
        var captured = new StringWriter();
        Console.SetError(captured);
        var received = Post(RuntimePlatform.LinuxPlayer, () => SendLogKit.PostLog("key", "message", "tag", LOGLEVEL.INFO));
        Console.SetError(error);
        Assert.Equal("SendLog null " + Environment.NewLine, captured.ToString());
        // No request arrives within 500 ms, so WhenAny returns the delay; the pending GetContext
        // ends when Dispose closes the listener.
        Assert.NotSame(received, await Task.WhenAny(received, Task.Delay(500)));
    }

    [Fact]
    public async Task NullsPipesInValuesAndEmptyLogData()
    {
        Assert.Equal("(null)|(null)\n", (await Post(RuntimePlatform.Android, () => SendLogKit.PostLog(null, null, "tag", LOGLEVEL.INFO))).Body);
        // A pipe in the value is kept, unlike one in the key.
        Assert.Equal("k|a|b\n", (await Post(RuntimePlatform.Android, () => SendLogKit.PostLog("k", "a|b", "tag", LOGLEVEL.INFO))).Body);
        Assert.Equal("", (await Post(RuntimePlatform.Android, () => SendLogKit.PostLog(new LogData(), "tag", LOGLEVEL.INFO))).Body);
    }
}
