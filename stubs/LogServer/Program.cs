// Stand-in for the log server that the native SendLogKit plug-in posts to: prints each log it receives.
using System;
using System.IO;
using System.Net;

var listener = new HttpListener();
listener.Prefixes.Add(args[0]);
listener.Start();
Console.WriteLine("Listening on " + args[0]);
while (true)
{
    var context = listener.GetContext();
    var request = context.Request;
    if (request.HttpMethod == "POST")
    {
        var headers = request.Headers;
        Console.WriteLine($"{headers["X-App"]}/{headers["X-Env"]}/{headers["X-Device"]} level {headers["X-Level"]} tag {headers["X-Tag"]}");
        Console.Write(new StreamReader(request.InputStream).ReadToEnd());
    }
    context.Response.Close();
}
