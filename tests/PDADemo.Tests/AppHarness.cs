using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PDADemo;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PDADemo.Tests
{
    /// <summary>
    /// Runs MainForm as Program does, on its own UI thread, in a fresh device folder; answers
    /// message boxes (Mono shows them as forms in Application.OpenForms) and records their text.
    /// </summary>
    public sealed class App : IDisposable
    {
        public static readonly string ExeDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);
        public readonly string DeviceDir = Path.Combine(Path.GetTempPath(), "pdademo-" + Guid.NewGuid().ToString("N"));
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.Yes;
        public MainForm Form;
        private readonly Thread thread;
        private NetworkManager mainNetwork;

        public App(bool newDatabase = false, string device = "")
        {
            Directory.CreateDirectory(DeviceDir);
            File.WriteAllText(Path.Combine(DeviceDir, "device.txt"), device);
            Environment.SetEnvironmentVariable("PDADEMO_DEVICE", DeviceDir);
            if (newDatabase) File.Delete(Path.Combine(ExeDir, "PDADEMO.sdf"));
            ManualResetEvent loaded = new ManualResetEvent(false);
            Exception error = null;
            thread = new Thread(() =>
            {
                try { Form = new MainForm(); } catch (Exception e) { error = e; loaded.Set(); return; }
                GlobalCache.Instance.ParentForm = Form;
                Form.Load += (s, e) => loaded.Set();
                mainNetwork = GlobalCache.Instance.NetworkMgr;
                System.Windows.Forms.Timer answerer = new System.Windows.Forms.Timer { Interval = 50 };
                answerer.Tick += (s, e) => AnswerMessageBoxes();
                answerer.Start();
                Application.Run(Form);
                answerer.Dispose();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(loaded.WaitOne(30000), "MainForm did not load");
            Assert.Null(error);
            WaitForLoginConnect();
        }

        /// <summary>
        /// LoginView connects on a new NetworkManager and, once the connect has ended, clears its
        /// boxes and unhooks.
        /// </summary>
        public void WaitForLoginConnect()
        {
            WaitFor(() => GlobalCache.Instance.NetworkMgr == mainNetwork || typeof(NetworkManager).GetField("ConnectNotify",
                BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GlobalCache.Instance.NetworkMgr) == null, "the login connect");
        }

        private void AnswerMessageBoxes()
        {
            foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
            {
                if (f.GetType().Name != "MessageBoxForm") continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                lock (Messages) Messages.Add((string)text.GetValue(f));
                f.DialogResult = Answer;
            }
        }

        public T Run<T>(Func<T> action) { return (T)Form.Invoke(action); }
        public void Run(Action action) { Form.Invoke(action); }

        /// <summary>The current view's (or another object's) private member, read on the UI thread.</summary>
        public T Get<T>(object target, string name)
        {
            return Run(() => (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target));
        }

        public BaseView View { get { return Run(() => Form.CurrentView); } }

        public void Click(string button) { GradientButton b = Get<GradientButton>(View, button); Run(() => b.PerformClick()); }

        public void Key(Keys key, int keyValue = 0)
        {
            Run(() => typeof(MainForm).GetMethod("FrmMain_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Form, new object[] { Form, new KeyEventArgs(keyValue == 0 ? key : (Keys)keyValue) }));
        }

        /// <summary>Waits until the condition holds on the UI thread, or fails after the timeout.</summary>
        public void WaitFor(Func<bool> condition, string what, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Run(condition))
            {
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public string LastMessage { get { lock (Messages) return Messages.Count == 0 ? null : Messages[Messages.Count - 1]; } }

        public void WaitForMessage(string text, int seconds = 15)
        {
            WaitFor(() => { lock (Messages) return Messages.Contains(text); }, "message " + text + " after [" + string.Join(", ", Messages) + "]", seconds);
        }

        public void ClearMessages() { lock (Messages) Messages.Clear(); }

        public void SetDevice(string content) { File.WriteAllText(Path.Combine(DeviceDir, "device.txt"), content); }

        public void Login(string user = "11111", string password = "11111")
        {
            WaitForLoginConnect();
            Run(() => { Get<TextBox>(View, "txtUserID").Text = user; Get<TextBox>(View, "txtPassword").Text = password; });
            Click("btnLogin");
        }

        /// <summary>Closes the window and waits for the UI thread to end.</summary>
        public bool Close()
        {
            if (thread.IsAlive) Form.BeginInvoke(new Action(Form.Close));
            return WaitClosed();
        }

        public bool WaitClosed() { return thread.Join(30000); }

        public void Dispose()
        {
            Close();
            // A view left while its job runs stays hooked to the transfer jobs, and so does a
            // test's own handler; the form is gone now, so the next test starts without them.
            typeof(TransManager).GetField("TransNotify", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GlobalCache.Instance.TransMgr, null);
            try { Directory.Delete(DeviceDir, true); } catch (IOException) { }
        }
    }

    static class FormCollectionExtensions
    {
        public static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
        }
    }
}
