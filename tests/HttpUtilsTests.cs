/*
 * Tests HttpUtils.SendRequest against a one-shot loopback HttpListener: Send serves one request
 * with a chosen status and content type, records what arrived into the fields, and returns
 * SendRequest's flag for the facts to check.
 */
using System.Net;
using System.Net.Sockets;
using BelteNia;
using Xunit;

public class HttpUtilsTests
{
    /// <summary>
    /// Written by the listener task, read once Send has waited for it.
    /// </summary>
    string method, type, body;
    long length;

    // Serves one request on a free loopback port with the given status and content type.
    bool Send(string parameter, int status, string replyType, out string reply)
    {
        // Port 0 makes the OS pick a free port; the probe is stopped so HttpListener can bind it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        var served = Task.Run(() =>
        {
            var context = listener.GetContext();
            (method, type, length) = (context.Request.HttpMethod, context.Request.ContentType, context.Request.ContentLength64);
            body = new StreamReader(context.Request.InputStream).ReadToEnd();
            context.Response.StatusCode = status;
            context.Response.ContentType = replyType;
            context.Response.OutputStream.Write("<pong/>"u8);
            context.Response.Close();
        });
        bool success = HttpUtils.SendRequest(url, parameter, out reply);
        // The timeout keeps a test from hanging when no request arrives.
        served.Wait(5000);
        return success;
    }

    [Fact]
    public void PostsXmlAndReturnsTheReply()
    {
        Assert.True(Send("<ping>é</ping>", 200, "text/xml; charset=utf-8", out string reply));
        Assert.Equal("<pong/>", reply);
        // é takes two bytes in UTF-8, so the 14-character body is 15 bytes long.
        Assert.Equal(("POST", "text/xml", 15L, "<ping>é</ping>"), (method, type, length, body));
    }

    [Fact]
    public void ContentTypeAndEmptyParameter()
    {
        // A text/plain reply gives false, yet its body still comes back.
        Assert.False(Send("<ping/>", 200, "text/plain", out string reply));
        Assert.Equal("<pong/>", reply);
        Assert.True(Send("", 200, "text/xml", out _));
        Assert.Equal((0L, ""), (length, body));
    }

    [Fact]
    public void FailuresGiveFalseAndAnEmptyReply()
    {
        Assert.False(Send("<ping/>", 500, "text/xml", out string reply));
        Assert.Equal("", reply);
        Assert.False(HttpUtils.SendRequest("not a url", "<ping/>", out reply));
        Assert.Equal("", reply);
    }
}
