// Stand-in for the game's statistics server: listens on this machine (ANALYTICS_SERVER, else
// http://127.0.0.1:8080), prints each request's query and answers "ok". Not the server itself.
using System;
using System.Net;
using System.Text;

public static class Program
{
    static void Main()
    {
        string address = (Environment.GetEnvironmentVariable("ANALYTICS_SERVER") ?? "http://127.0.0.1:8080").TrimEnd('/') + "/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        Console.WriteLine("Listening on " + address);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Console.WriteLine(context.Request.Url.AbsolutePath + context.Request.Url.Query);
            byte[] body = Encoding.UTF8.GetBytes("ok");
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }
}
