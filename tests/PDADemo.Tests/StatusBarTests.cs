/*
 * Checks the main form's status bar and input-method menu against a simulated device described by
 * key=value lines. SetDevice changes that description while the app runs, and WaitFor polls until
 * the form catches up. Private fields and image indexes are read or written by reflection.
 * ManagerThreadTests drives the power, network and barcode managers directly. It points
 * PDADEMO_DEVICE at a fresh folder and rewrites device.txt or appends to scan.txt to make each
 * manager raise its event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Xunit;

namespace PDADemo.Tests
{
    public class StatusBarTests
    {
        /// <summary>
        /// Writes a private int field of MainForm on the UI thread. A misspelt name makes GetField
        /// return null and the call throw.
        /// </summary>
        static void SetField(App app, string name, int value)
        {
            app.Run(() => typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(app.Form, value));
        }

        [Fact]
        public void StatusBarFollowsTheDevice()
        {
            using (App app = new App(device: "acLine=1\nbattery=50\nwlanSignal=-50\nkeyboard=1\ninputMethods=键盘,拼音"))
            {
                PictureControl battery = app.Get<PictureControl>(app.Form, "batteryStatus");
                // Each row is acLine, battery percent and expected imageIndex. On mains power 50%
                // shows image 0. On battery 90% shows 1, and each lower step down to 20% shows one
                // index higher, ending at 5.
                int[][] bands = { new[] { 1, 50, 0 }, new[] { 0, 90, 1 }, new[] { 0, 70, 2 }, new[] { 0, 50, 3 }, new[] { 0, 35, 4 }, new[] { 0, 20, 5 } };
                foreach (int[] band in bands)
                {
                    app.SetDevice("acLine=" + band[0] + "\nbattery=" + band[1]);
                    app.WaitFor(() => app.Get<int>(battery, "imageIndex") == band[2], "battery image " + band[2]);
                }
                // At 7% on battery power the form must raise the low-battery message.
                app.SetDevice("acLine=0\nbattery=7");
                app.WaitForMessage("电量太低，请注意换电池");
                // No second alert within ten minutes of the first.
                app.SetDevice("acLine=0\nbattery=30");
                // 30% falls in the same band as the 35% row and shows image 4.
                app.WaitFor(() => app.Get<int>(battery, "imageIndex") == 4, "battery image 4");
                app.SetDevice("acLine=0\nbattery=6");
                // 6% reaches image 5, yet the message list below must still hold the alert exactly
                // once.
                app.WaitFor(() => app.Get<int>(battery, "imageIndex") == 5, "battery image 5");
                lock (app.Messages) Assert.Single(app.Messages, m => m == "电量太低，请注意换电池");

                PictureControl net = app.Get<PictureControl>(app.Form, "netStatus");
                app.SetDevice("network=0");
                // network=0 must map to NoConnect and network=1 to WlanConnected.
                app.WaitFor(() => app.Get<int>(net, "imageIndex") == (int)NetImageType.NoConnect, "no network image");
                app.SetDevice("network=1");
                app.WaitFor(() => app.Get<int>(net, "imageIndex") == (int)NetImageType.WlanConnected, "WLAN image");

                PictureControl signal = app.Get<PictureControl>(app.Form, "signalStatus");
                app.SetDevice("wlanSignal=-75");
                // signalCount is set to 29 before each wait. With WLAN at -75 the image must
                // become Normal. With WLAN power off and GSM on at 25 it must become Strong.
                SetField(app, "signalCount", 29);
                app.WaitFor(() => app.Get<int>(signal, "imageIndex") == (int)SignalImageType.Normal, "WLAN signal image");
                app.SetDevice("wlanPower=0\ngsmPower=1\ngsmSignal=25");
                SetField(app, "signalCount", 29);
                app.WaitFor(() => app.Get<int>(signal, "imageIndex") == (int)SignalImageType.Strong, "GSM signal image");

                app.SetDevice("keyboard=1");
                // With the keyboard flag on, key code 234 must leave capStatus at image index 2,
                // and this is checked at once without polling.
                app.Key(Keys.None, 234);
                Assert.Equal(2, app.Get<int>(app.Get<PictureControl>(app.Form, "capStatus"), "imageIndex"));

                Label clock = app.Get<Label>(app.Form, "timeStatus");
                // The clock label must match the current time in the long time pattern "T".
                app.WaitFor(() => clock.Text == DateTime.Now.ToString("T"), "the clock");

                app.SetDevice("scanMode=1");
                // With scanMode=1 and scanCount preset to 9, the barcode manager must leave
                // continuous mode.
                SetField(app, "scanCount", 9);
                app.WaitFor(() => !GlobalCache.Instance.BarcodeMgr.IsContinuousMode, "continuous scan switched back");
            }
        }

        [Fact]
        public void InputMethodMenuListsTheDevicesMethodsAndSwitchesThePanel()
        {
            using (App app = new App(device: "inputMethods=键盘,拼音"))
            {
                // The menu lists the device's input methods in order, then a separator and the
                // hide-panel entry. Item 1 selects the second method and enables the panel; item 3
                // disables it.
                ContextMenu menu = app.Get<ContextMenu>(app.Form, "imeMenu");
                InputPanel ime = app.Get<InputPanel>(app.Form, "ime");
                List<string> items = app.Run(() => { List<string> l = new List<string>(); foreach (MenuItem m in menu.MenuItems) l.Add(m.Text); return l; });
                Assert.Equal(new[] { "键盘", "拼音", "-", "隐藏输入面板" }, items);
                app.Run(() => menu.MenuItems[1].PerformClick());
                Assert.True(app.Run(() => ime.Enabled && ime.CurrentInputMethod.Name == "拼音"));
                app.Run(() => menu.MenuItems[3].PerformClick());
                Assert.False(app.Run(() => ime.Enabled));
            }
        }
    }

    public class ManagerThreadTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own uniquely named
        /// folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "pdademo-" + Guid.NewGuid().ToString("N"));

        public ManagerThreadTests()
        {
            Directory.CreateDirectory(dir);
            // The environment variable is process-wide, so every manager created in these tests
            // sees this folder.
            Environment.SetEnvironmentVariable("PDADEMO_DEVICE", dir);
            File.WriteAllText(Path.Combine(dir, "device.txt"), "acLine=0\nbattery=60\nnetwork=1");
        }

        /// <summary>
        /// Removes the folder and everything written into it after each test.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        static void Until(Func<bool> condition)
        {
            // Polls up to 100 times at 50 ms, about five seconds, then asserts once more so a
            // timeout fails the test.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void PowerManagerRaisesAtStartAndOnChangeUntilStopped()
        {
            PowerManager power = new PowerManager();
            List<uint> seen = new List<uint>();
            power.PowerNotify += (s, e) => { lock (seen) seen.Add(e.BatteryLifePercent); };
            // A new manager counts as stopped until Start is called.
            Assert.True(power.IsThreadStopped);
            power.Start();
            Assert.False(power.IsThreadStopped);
            // The 60% written by the constructor must be reported after Start. Rewriting the file
            // to 30% must then raise a further notify.
            Until(() => { lock (seen) return seen.Contains(60); });
            File.WriteAllText(Path.Combine(dir, "device.txt"), "acLine=0\nbattery=30");
            Until(() => { lock (seen) return seen.Contains(30); });
            power.Stop();
            Until(() => power.IsThreadStopped);
        }

        [Fact]
        public void NetworkManagerRaisesTheStateAndConnectReportsTheResult()
        {
            NetworkManager network = new NetworkManager();
            List<ConnState> seen = new List<ConnState>();
            network.ConnectNotify += (s, e) => { lock (seen) seen.Add(e.ConnectResult); };
            network.Start();
            Until(() => { lock (seen) return seen.Contains(ConnState.ConnectSuccess); });
            File.WriteAllText(Path.Combine(dir, "device.txt"), "network=0");
            Until(() => { lock (seen) return seen.Contains(ConnState.ConnectFail); });
            network.Stop();
            Until(() => network.IsThreadStopped);

            lock (seen) seen.Clear();
            // Connect is called after the thread has stopped. With network=0 still in device.txt
            // it must report Connecting then ConnectFail, and nothing else.
            network.Connect(ConnType.Wlan);
            Until(() => { lock (seen) return seen.Count == 2; });
            Assert.Equal(new[] { ConnState.Connecting, ConnState.ConnectFail }, seen.ToArray());
        }

        [Fact]
        public void BarcodeManagerRaisesEachScannedBarcodeUntilStopped()
        {
            BarcodeManager scanner = new BarcodeManager();
            List<string> seen = new List<string>();
            scanner.OnGetBarcode += code => { lock (seen) seen.Add(code); };
            scanner.Start();
            // Gives the scanner thread time to start before the lines are appended.
            Thread.Sleep(300);
            File.AppendAllText(Path.Combine(dir, "scan.txt"), "S1\nS2\n");
            Until(() => { lock (seen) return seen.Count == 2; });
            // Each appended line becomes one barcode event, in file order.
            Assert.Equal(new[] { "S1", "S2" }, seen);
            scanner.Stop();
            Until(() => scanner.IsThreadStopped);
        }
    }
}
