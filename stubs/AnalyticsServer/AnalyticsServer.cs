/*
 * Stand-in for the analytics collection server (not rebuilt): a small console program listening on
 * 127.0.0.1 at the port given as its argument. It answers a POST to /1/api/buffer/put or
 * /v2/api/buffer/put whose form carries key, sku, jsonData and bucketNumber with "success" and
 * prints what it got; it refuses every other request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public static class AnalyticsServer
{
    static readonly string[] Paths = { "/1/api/buffer/put", "/v2/api/buffer/put" };
    static readonly string[] Fields = { "key", "sku", "jsonData", "bucketNumber" };

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
        Start(port, form => Console.WriteLine("received " + string.Join(", ", form.Select(f => f.Key + "=" + f.Value))));
        Console.WriteLine("analytics server listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Listens in the background and hands each accepted form to the callback.</summary>
    public static HttpListener Start(int port, Action<Dictionary<string, string>> received)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                Answer(context, received);
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, Action<Dictionary<string, string>> received)
    {
        string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
        var form = new Dictionary<string, string>();
        foreach (string[] pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
            form[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : "";
        bool accepted = context.Request.HttpMethod == "POST" && Paths.Contains(context.Request.Url.AbsolutePath)
            && Fields.All(form.ContainsKey);
        if (accepted)
            received(form);
        else
            Console.WriteLine("refused " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
        byte[] answer = Encoding.UTF8.GetBytes(accepted ? "success" : "refused");
        context.Response.StatusCode = accepted ? 200 : 400;
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }
}
