using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using LicensingShared;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicensingUI.Tests
{
    /// <summary>
    /// Sets up what the host sets at start, with a licence folder and registry key of the test's
    /// own, and no licence loaded.
    /// </summary>
    public abstract class LicensingTest : IDisposable
    {
        /// <summary>
        /// A new GUID per test instance keeps each test's license files apart. Dispose deletes the
        /// folder and everything in it.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "licensing-tests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Timers made by AnswerModals are kept here so Dispose can stop any that still wait for a
        /// modal that never opened.
        /// </summary>
        private readonly List<System.Windows.Forms.Timer> timers = new List<System.Windows.Forms.Timer>();
        /// <summary>
        /// This is relative to HKEY_CURRENT_USER. The full path is given to
        /// ApplicationDetails.RegistryKey, and this key is deleted in Dispose.
        /// </summary>
        private readonly string registrySubKey = @"Software\LicensingTests\" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// The licensing state is static and shared by all tests, so every field a test may change
        /// is reset here. Tests never run in parallel, because of the assembly attribute above.
        /// </summary>
        protected LicensingTest()
        {
            Directory.CreateDirectory(Folder);
            LicenseInterface.SharedAppDataFolder = Folder;
            ApplicationDetails.ApplicationName = "Test App";
            ApplicationDetails.TitleName = "Test App";
            ApplicationDetails.FeatureName = "TestApp";
            ApplicationDetails.FeatureVersion = SharedUtils.featureVersion;
            // Application version 3 is what the StartDialog rows compare MaxVer 2 against.
            ApplicationDetails.ApplicationVersion = 3;
            ApplicationDetails.RegistryKey = @"HKEY_CURRENT_USER\" + registrySubKey;
            ApplicationDetails.SupportEmail = "support@test.example";
            ApplicationDetails.EmsUrl = StandIns.EmsUrl;
            LicenseDetails.featureList.Clear();
            LicenseDetails.Aid = LicenseDetails.PkId = "";
            LicenseDetails.AcctEmail = null;
            LicenseDetails.Type = LicenseType.Trial;
            LicenseDetails.Edition = LicenseEdition.None;
            LicenseDetails.ExpirationDate = LicenseDetails.MaintExpiration = default(DateTime);
            LicenseDetails.MaxVer = int.MaxValue;
            LicenseDetails.GracePeriod = LicenseDetails.MaxCommuteDays = 0;
        }

        public void Dispose()
        {
            // The timers were created on the UI thread, so they are disposed there. The registry
            // call passes false so that a key never written does not throw.
            OnUiThread(() => timers.ForEach(timer => timer.Dispose()));
            Registry.CurrentUser.DeleteSubKeyTree(registrySubKey, false);
            Directory.Delete(Folder, true);
        }

        /// <summary>
        /// Runs a test's forms on the one thread that runs all of them: Windows Forms under Mono
        /// posts every await's continuation to the thread that made the first control.
        /// </summary>
        protected static void OnUiThread(Action body)
        {
            // A failure inside the body is captured on the UI thread and rethrown here with its
            // original stack, so the test fails on its own thread. A body that calls OnUiThread
            // again would wait on itself and never return.
            ExceptionDispatchInfo failure = null;
            using (var done = new ManualResetEventSlim())
            {
                uiWork.Add(() =>
                {
                    try
                    {
                        body();
                    }
                    catch (Exception e)
                    {
                        failure = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                });
                done.Wait();
            }
            failure?.Throw();
        }

        /// <summary>
        /// Built once per process, on first use of the class, so all tests share one UI thread.
        /// </summary>
        private static readonly BlockingCollection<Action> uiWork = StartUiThread();

        private static BlockingCollection<Action> StartUiThread()
        {
            var work = new BlockingCollection<Action>();
            var thread = new Thread(() =>
            {
                foreach (Action action in work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            // Windows Forms dialogs need a single-threaded apartment. The thread is a background
            // thread so that it does not keep the process alive after the tests end.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return work;
        }

        protected static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches nested controls as well. Single throws if the name matches none or several.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Runs a form's private handler, as a click on the link or button does.
        /// </summary>
        protected static void Click(Form form, string handler, Control sender)
        {
            // Link handlers take LinkLabelLinkClickedEventArgs and other handlers take EventArgs,
            // so the argument must match the handler's signature or the reflective call fails.
            object args = sender is LinkLabel ? new LinkLabelLinkClickedEventArgs(null) : EventArgs.Empty;
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new[] { sender, args });
        }

        /// <summary>
        /// Answers the modal dialogs that open next, in order, from a timer of this thread's
        /// message loop, as a user would.
        /// </summary>
        protected void AnswerModals(params Action<Form>[] answers)
        {
            var pending = new Queue<Action<Form>>(answers);
            var answered = new HashSet<Form>();
            // A Forms timer ticks through the message loop of the thread that starts it. That
            // includes the loop a modal dialog runs, so it can answer while ShowDialog blocks.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timers.Add(timer);
            timer.Tick += (sender, e) =>
            {
                // Takes the newest open modal not yet answered, so nested modals are answered from
                // the innermost out, one per tick.
                Form modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && !answered.Contains(f));
                if (modal == null)
                    return;
                answered.Add(modal);
                // Each modal uses up one queued answer. After the last one the timer is disposed,
                // so later modals stay unanswered.
                pending.Dequeue()(modal);
                if (pending.Count == 0)
                    timer.Dispose();
            };
            timer.Start();
        }

        /// <summary>
        /// The text of a message box (Mono keeps it in the box's form).
        /// </summary>
        protected static string MessageText(Form messageBox)
        {
            return Field<string>(messageBox, "msgbox_text");
        }

        private static T Field<T>(object target, string name)
        {
            // Walks up the base types until the field is found. A name missing from the whole
            // chain ends in an exception once BaseType becomes null.
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(target);
            }
        }

        /// <summary>
        /// Answers a folder or file dialog with the given path and OK.
        /// </summary>
        protected static Action<Form> Choose(string path)
        {
            return dialogForm =>
            {
                // The form's private "owner" field holds the common dialog object. The branch
                // below relies on that field's internal names.
                object dialog = dialogForm.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialogForm);
                if (dialog is FolderBrowserDialog folderDialog)
                {
                    folderDialog.SelectedPath = path;
                    // A folder dialog only needs its path set and the form's result set to OK.
                    dialogForm.DialogResult = DialogResult.OK;
                }
                else
                {
                    // A file dialog is answered by typing the path into its name box and pressing
                    // its open or save button.
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = path;
                    Field<Button>(dialog, "openSaveButton").PerformClick();
                }
            };
        }

        protected static void Pump(Func<bool> until)
        {
            // Runs pending messages until the condition holds or 30 seconds pass. A timeout
            // returns silently, so callers must check the condition themselves.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!until() && DateTime.Now < end)
                Application.DoEvents();
        }
    }

    /// <summary>
    /// The EMS and licence manager stand-ins, started once on free ports of 127.0.0.1.
    /// </summary>
    public static class StandIns
    {
        private static readonly Lazy<string> ems = new Lazy<string>(() =>
        {
            int port = FreePort();
            Servers.EmsServer.Start(port);
            // The EMS address is a full http URL with a trailing slash, while the license managers
            // are given as plain "host:port".
            return $"http://127.0.0.1:{port}/";
        });
        /// <summary>
        /// The current manager reports the version of the licensing library assembly, which is the
        /// same value GetRMSversion is expected to return.
        /// </summary>
        private static readonly Lazy<string> currentLicenseManager = new Lazy<string>(() => StartLicenseManager(typeof(com.sntl.licensing.ApplicationContext).Assembly.GetName().Version.ToString()));
        private static readonly Lazy<string> oldLicenseManager = new Lazy<string>(() => StartLicenseManager("9.7.0.0"));

        public static string EmsUrl => ems.Value;
        public static string CurrentLicenseManager => currentLicenseManager.Value;
        public static string OldLicenseManager => oldLicenseManager.Value;

        /// <summary>
        /// A port that nothing on this machine listens on.
        /// </summary>
        public static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port. The listener is stopped at
            // once, so the port is returned with nothing listening on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static string StartLicenseManager(string version)
        {
            int port = FreePort();
            // The manager is started with the version it will report and the port it listens on.
            Servers.LicenseManager.Start(version, port);
            return "127.0.0.1:" + port;
        }
    }
}
