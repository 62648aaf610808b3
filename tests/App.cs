using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Get_Linux;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Starts the stand-in server and the program as it starts itself, on a thread of its own; tests run their steps there.
    public sealed class App : IDisposable
    {
        public static readonly string Stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs"));
        private Process server;

        public App()
        {
            Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            Start_Server();
            var shown = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                var main = Get_Linux.My.MyProject.Forms.Main;
                main.Shown += (sender, e) => shown.Set();
                Application.Run(main);
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            Assert.True(shown.WaitOne(60000), "the main window did not start");
        }

        public static Main Main => Get_Linux.My.MyProject.Forms.Main;

        public void Start_Server()
        {
            server = Process.Start(new ProcessStartInfo("python3", "-m http.server 8000 --bind 127.0.0.1 --directory \"" + Path.Combine(Stubs, "server") + "\"") { UseShellExecute = false });
            Wait_Until(() =>
            {
                try
                {
                    new TcpClient("127.0.0.1", 8000).Close();
                    return true;
                }
                catch (SocketException)
                {
                    return false;
                }
            });
        }

        public void Stop_Server()
        {
            server.Kill();
            server.WaitForExit();
        }

        // Runs a step on the program's own thread.
        public static void Ui(Action step)
        {
            var result = Main.BeginInvoke(step);
            Assert.True(result.AsyncWaitHandle.WaitOne(60000), "the step did not end");
            Main.EndInvoke(result);
        }

        public static void Wait_Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(clock.Elapsed.TotalSeconds < 30, "timed out");
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            try
            {
                Ui(() => Main.Close());
            }
            finally
            {
                Stop_Server();
            }
        }
    }

    [CollectionDefinition("App")]
    public class App_Collection : ICollectionFixture<App>
    {
    }
}
