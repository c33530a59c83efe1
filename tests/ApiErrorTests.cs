using QuizMaker;
using QuizMaker.Administrator;
using QuizMaker.Server;
using UnityEngine;
using Xunit;

// How the quiz server's answers reach the callers: an error id fails the call, with the server's message.
public class ApiErrorTests
{
    [Fact]
    public void ServerErrorFailsTheCallWithTheMessage() => Fresh.Run(static () =>
    {
        using (Server.Answering("{\"error\":{\"id\":3,\"message\":\"Wrong password\"}}"))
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
        using (Server.Answering("{\"successStr\":\"true\",\"removedItemId\":5,\"error\":{\"id\":0}}"))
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
        using (Server.Answering("{\"error\":{\"id\":2,\"message\":\"No such question\"}}"))
        {
            bool? ok = null;
            Engine.Run(() => AdminAPI.RemoveQuestion(5, (success, response) => ok = success));
            Engine.Advance(Engine.FrameTime);
            Assert.False(ok);
        }
    });
}
