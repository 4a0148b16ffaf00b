using DallaRex;
using DallaRex.Result;
using Microsoft.Win32;
using Stubs.Server;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DallaRex.Tests
{
    /// <summary>
    /// What the tests share: the server stand-in on loopback (the port App.config names), the
    /// Internet Explorer version value a Windows machine has, and the SDK set up once.
    /// </summary>
    public static class Platform
    {
        public const string AppKey = "test-app-key";

        static Platform()
        {
            Directory.CreateDirectory(Environment.GetEnvironmentVariable("systemdrive") ?? Path.GetTempPath());
            using (RegistryKey ie = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Internet Explorer"))
            {
                ie.SetValue("svcVersion", "11.0.19041.1");
            }
            PlatformServer.Start(18765);
        }

        public static void Start()
        {
        }

        private static readonly SemaphoreSlim setup = new SemaphoreSlim(1);

        /// <summary>Sets the SDK up with the app key once, as a game does at start.</summary>
        public static async Task SetupAsync()
        {
            Start();
            await setup.WaitAsync();
            try
            {
                if (string.IsNullOrEmpty(ApplicationManager.Token))
                {
                    // The init event comes once every setting of the answer is stored; the token
                    // is stored first, so waiting for it alone races the settings after it.
                    bool initialized = false;
                    EventHandler<InitResult> onInit = (s, e) => initialized = true;
                    ApplicationManager.InitCompleteEvents += onInit;
                    await ApplicationManager.SetupAsync(AppKey);
                    await Until(() => initialized);
                    ApplicationManager.InitCompleteEvents -= onInit;
                }
            }
            finally
            {
                setup.Release();
            }
        }

        /// <summary>Waits, without blocking a UI thread's messages, until the condition holds.</summary>
        public static async Task Until(Func<bool> condition, int timeoutMs = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > timeoutMs)
                {
                    throw new TimeoutException("condition not met");
                }
                await Task.Delay(20);
            }
        }

        /// <summary>The requests the server stand-in has had so far, in order.</summary>
        public static string[] Requests()
        {
            lock (PlatformServer.Requests)
            {
                return PlatformServer.Requests.ToArray();
            }
        }

        private static readonly System.Collections.Concurrent.BlockingCollection<Action> uiWork = new System.Collections.Concurrent.BlockingCollection<Action>();
        private static Thread uiThread;

        /// <summary>
        /// Runs a test body on a UI thread (STA, WinForms synchronization context) and pumps its
        /// messages until the body completes, as a game's UI thread would. Mono's
        /// WindowsFormsSynchronizationContext posts to the first thread that made one, so every
        /// body runs on one long-lived UI thread.
        /// </summary>
        public static void OnUiThread(Func<Task> body, int timeoutMs = 60000)
        {
            lock (uiWork)
            {
                if (uiThread == null)
                {
                    uiThread = new Thread(() =>
                    {
                        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                        foreach (Action work in uiWork.GetConsumingEnumerable())
                        {
                            work();
                        }
                    });
                    uiThread.IsBackground = true;
                    uiThread.SetApartmentState(ApartmentState.STA);
                    uiThread.Start();
                }
            }
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            uiWork.Add(() =>
            {
                // Any browser control's finalizer shuts Mono's browser engine down for the whole
                // process, and a Navigate then throws; windows closed but not disposed are
                // collected here, between tests, instead of while a test navigates.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                Task task = body();
                Stopwatch watch = Stopwatch.StartNew();
                while (!task.IsCompleted && watch.ElapsedMilliseconds < timeoutMs)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
                error = task.IsCompleted ? task.Exception?.GetBaseException() : new TimeoutException("UI test body did not complete");
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    form.Dispose();
                }
                done.Set();
            });
            done.Wait();
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }
    }
}
