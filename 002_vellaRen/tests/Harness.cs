using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using LoyaltyEngineStub;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace vellaRen.Tests
{
    /// <summary>
    /// A fresh replacement server for each test, on a free loopback port, with the data file's
    /// user, password and access key.
    /// </summary>
    public abstract class ServerTest : IDisposable
    {
        public const string User = "demo", Password = "demo-password", AccessKey = "demo-access-key";
        public static readonly Guid Maria = new Guid("08f0d865-095e-407d-a4c6-93a04ca8a5a5"), Tom = new Guid("3baa9a2c-fa79-47aa-b1b8-b1ecd252e275");
        public static readonly Guid SaleCart = new Guid("512b3a22-6580-4ad8-a6bd-dc94e95153e4"), QuoteCart = new Guid("12704839-abf1-4771-ab45-5c01484fafa6");
        private readonly StubServer _server;

        protected ServerTest()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var root = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _server = new StubServer(root, System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            LoyaltyUrl = root + "loyalty/";
            GridUrl = root + "grid/";
        }

        protected string LoyaltyUrl { get; }

        protected string GridUrl { get; }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// One UI thread for all tests, pumping its messages as the program's window thread does:
        /// under Mono every Windows Forms synchronization context posts to the first UI thread.
        /// </summary>
        private static readonly Control Ui = StartUiThread();

        private static Control StartUiThread()
        {
            Control ui = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                ui = new Control();
                ui.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return ui;
        }

        /// <summary>
        /// Runs body on the UI thread and waits for it to end.
        /// </summary>
        protected static void OnUiThread(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            Ui.BeginInvoke(new Action(async () =>
            {
                try
                {
                    await body();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }));
            if (Task.WhenAny(done.Task, Task.Delay(TimeSpan.FromSeconds(30))).Result != done.Task)
            {
                throw new TimeoutException("The UI thread's work did not end.");
            }
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Waits on the UI thread, its messages still pumped, until done holds.
        /// </summary>
        protected static async Task Until(Func<bool> done)
        {
            while (!done())
            {
                await Task.Delay(10);
            }
        }

        protected static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true)[0];
    }
}
