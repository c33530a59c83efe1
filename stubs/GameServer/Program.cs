// Stand-in for the game's quiz server: starts QuizServer on 127.0.0.1 at the port given as the first argument
// (default 8080, the AppConfig's serverPort) and runs until stdin closes or Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            QuizServer server = new QuizServer(Path.Combine(AppContext.BaseDirectory, "data.json"));
            server.Start(port);
            Console.WriteLine("Quiz server on http://127.0.0.1:" + server.Port + "/");

            ManualResetEventSlim done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                done.Set();
            };
            new Thread(() =>
            {
                while (Console.In.Read() != -1)
                {
                }
                done.Set();
            }) { IsBackground = true }.Start();
            done.Wait();
            server.Stop();
        }
    }
}
