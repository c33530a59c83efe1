using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using QuizMaker;
using QuizMaker.Administrator;
using QuizMaker.Server;
using UnityEngine;
using Xunit;

// How the quiz server's answers reach the callers: an error id fails the call, with the server's message.
public class ApiErrorTests
{
    // A one-answer HTTP server on a free loopback port; AppConfig points the game at it.
    static HttpListener Serve(string json)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (HttpListenerException) { return; }
                byte[] body = Encoding.UTF8.GetBytes(json);
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        });
        AppConfig.Instance.SetServerPort(port.ToString());
        return listener;
    }

    [Fact]
    public void ServerErrorFailsTheCallWithTheMessage() => Fresh.Run(static () =>
    {
        using (Serve("{\"error\":{\"id\":3,\"message\":\"Wrong password\"}}"))
        {
            bool? ok = null;
            LoginResponse answer = null;
            Engine.Run(() =>
            {
                new GameObject("ServerAPI").AddComponent<ServerAPI>();
                ServerAPI.signIn("ann", "secret", (success, response) => { ok = success; answer = response; });
            });
            Engine.Advance(Engine.FrameTime);
            Assert.False(ok);
            Assert.Equal("Wrong password", answer.error.message);
        }
    });

    [Fact]
    public void AdminCallSucceedsWithoutErrorAndFailsOnIt() => Fresh.Run(static () =>
    {
        using (Serve("{\"successStr\":\"true\",\"removedItemId\":5,\"error\":{\"id\":0}}"))
        {
            bool? ok = null;
            RemoveStatusResponse answer = null;
            Engine.Run(() =>
            {
                new GameObject("AdminAPI").AddComponent<AdminAPI>();
                AdminAPI.RemoveQuestion(5, (success, response) => { ok = success; answer = response; });
            });
            Engine.Advance(Engine.FrameTime);
            Assert.True(ok);
            Assert.True(answer.Success);
            Assert.Equal(5, answer.removedItemId);
        }
        using (Serve("{\"error\":{\"id\":2,\"message\":\"No such question\"}}"))
        {
            bool? ok = null;
            Engine.Run(() => AdminAPI.RemoveQuestion(5, (success, response) => ok = success));
            Engine.Advance(Engine.FrameTime);
            Assert.False(ok);
        }
    });
}
