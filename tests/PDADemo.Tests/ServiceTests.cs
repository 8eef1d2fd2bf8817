using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using PDADemo.Config;
using PDAServiceStub;
using Xunit;

namespace PDADemo.Tests
{
    /// <summary>The service stand-in at the settings' default address, on a copy of its data folder.</summary>
    sealed class Service : IDisposable
    {
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "pdaservice-" + Guid.NewGuid().ToString("N"));
        readonly PDAServiceHost host = new PDAServiceHost();

        public Service()
        {
            // Making the patch folder also makes DataDir, so the copies have a target and
            // NewestPatch finds a folder even when the data holds no patches.
            Directory.CreateDirectory(Path.Combine(DataDir, "patch"));
            foreach (string file in Directory.GetFiles(Path.Combine(App.ExeDir, "data"), "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(Path.Combine(App.ExeDir, "data"), DataDir));
            host.Start("http://127.0.0.1:18080/", DataDir);
        }

        /// <summary>
        /// Stays empty until the host's first UploadScanForm, which appends lines of barcode, user
        /// and date.
        /// </summary>
        public string Uploads { get { string f = Path.Combine(DataDir, "uploads.txt"); return File.Exists(f) ? File.ReadAllText(f) : ""; } }

        public void Dispose() { host.Stop(); }
    }

    public class ServiceTests
    {
        [Fact]
        public void DownloadedUsersReplaceSysUserAndCanLogIn()
        {
            try
            {
                using (new Service())
                using (App app = new App())
                {
                    // The first click opens the download screen from the login view, and the
                    // second starts the download on it. The update test's single click before
                    // btnUpdate shows the same pattern.
                    app.Click("btnDownload");
                    app.Click("btnDownload");
                    app.WaitForMessage("下载数据成功!");
                    // The downloaded list replaces SysUser, so 11111 is gone and 22222 from the
                    // copied users.txt can log in.
                    Assert.Equal(0, Db.Count("SysUser where UserID = '11111'"));
                    app.Click("btnReturn");
                    app.Login("22222", "22222");
                    Assert.IsType<DefaultMenuView>(app.View);
                }
            }
            finally
            {
                // Restores the single 11111 account that the other tests log in with.
                Db.Scalar("delete from SysUser");
                Db.Scalar("insert into SysUser (UserID, Password) values ('11111', '11111')");
            }
        }

        [Fact]
        public void UpdateWritesTheNewerPatchRecordsItsVersionThenFindsNone()
        {
            // Removing the recorded version and any earlier patch file lets the first update start
            // from scratch. The false argument keeps a missing key from throwing.
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\PDADemo", false);
            string patch = Path.Combine(App.ExeDir, "update", "patch.cab");
            File.Delete(patch);
            using (Service service = new Service())
            using (App app = new App())
            {
                app.Click("btnDownload");
                app.Click("btnUpdate");
                app.WaitForMessage("系统将重新启动以安装更新！");
                // The host gzips and Base64-encodes the patch, so matching text here shows the app
                // undid both before writing patch.cab.
                Assert.Equal(File.ReadAllText(Path.Combine(service.DataDir, "patch", "1.0.0.1.cab")), File.ReadAllText(patch));
                Assert.Equal("1.0.0.1", Registry.LocalMachine.OpenSubKey("SOFTWARE\\PDADemo").GetValue("SysVer"));
                Assert.Contains("SetSystemPowerState", File.ReadAllText(Path.Combine(app.DeviceDir, "coredll.log")));

                app.Click("btnUpdate");
                app.WaitForMessage("无可用的更新！");
            }
        }

        [Fact]
        public void ManualAndAutomaticUploadsReachTheService()
        {
            Db.ClearScans();
            try
            {
                using (Service service = new Service())
                using (App app = new App())
                {
                    app.Login();
                    app.Key(Keys.NumPad1);
                    BaseView view = app.View;
                    TextBox barcode = app.Get<TextBox>(view, "txtBarcode");
                    app.Run(() => barcode.Text = "M001");
                    app.Click("btnAdd");
                    app.Click("btnUpload");
                    app.WaitForMessage("数据上传成功!");
                    // The host stores each form as barcode,user,date, so this prefix shows M001
                    // arrived from user 11111.
                    Assert.Contains("M001,11111,", service.Uploads);
                    Assert.Equal(1, Db.Count("ScanForm where Barcode = 'M001' and Status = 1"));

                    // With uploadType 1 the upload is only queued: the screen reports saved and
                    // returns to the menu, and the row reaches the host later.
                    Configuration.Instance.SetValue("uploadType", 1);
                    app.Run(() => barcode.Text = "A001");
                    app.Click("btnAdd");
                    app.Click("btnUpload");
                    Assert.Equal("保存成功！", app.LastMessage);
                    Assert.IsType<DefaultMenuView>(app.View);
                    app.WaitFor(() => service.Uploads.Contains("A001,11111,"), "the queued upload");

                    // The timer sends the upload every 60 seconds while uploadType is 1.
                    ScanForm.InsertScanForm(new PDAService.ScanFormEntity { Barcode = "T001", UserID = "11111" });
                    // Setting the private uploadCount to 59 leaves the counter one short of 60, so
                    // the next step sends T001 without waiting a minute.
                    app.Run(() => typeof(MainForm).GetField("uploadCount", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(app.Form, 59));
                    app.WaitFor(() => service.Uploads.Contains("T001,11111,"), "the timed upload");
                    app.WaitFor(() => Db.Count("ScanForm where Status = 0") == 0, "all rows marked uploaded");
                }
            }
            finally
            {
                Configuration.Instance.SetValue("uploadType", 0);
            }
        }

        [Fact]
        public void ClockIsSyncedAfterTheLoginConnect()
        {
            List<TransStatus> sync = new List<TransStatus>();
            // The list is locked on both sides because the WaitFor check reads it while the
            // handler may be adding to it.
            GlobalCache.Instance.TransMgr.TransNotify += (s, e) => { if (e.TransactType == TransType.GetTimer) lock (sync) sync.Add(e.TransactStatus); };
            using (new Service())
            using (App app = new App())
            {
                // SetLocalTime appearing in coredll.log in the device folder shows the app set the
                // clock from the host's time.
                app.WaitFor(() => File.Exists(Path.Combine(app.DeviceDir, "coredll.log"))
                    && File.ReadAllText(Path.Combine(app.DeviceDir, "coredll.log")).Contains("SetLocalTime"), "the clock sync");
                app.WaitFor(() => { lock (sync) return sync.Contains(TransStatus.Succeed); }, "the clock sync reported as done");
            }
        }

        [Fact]
        public void FailuresAreReported()
        {
            List<TransType> jobs = new List<TransType>();
            TransactNotifyEventHandler record = (s, e) => { lock (jobs) jobs.Add(e.TransactType); };
            GlobalCache.Instance.TransMgr.TransNotify += record;
            try
            {
                // With the service down, the clock sync fails and the user download is tried instead.
                using (App app = new App())
                {
                    app.WaitFor(() => { lock (jobs) return jobs.Contains(TransType.GetTimer) && jobs.Contains(TransType.DownSysUser); }, "the user download after the failed clock sync");
                    app.Click("btnDownload");
                    app.Click("btnDownload");
                    app.WaitForMessage("下载数据失败!");
                }
                // network=0 makes the device report no connection, so each service call stops with
                // the network message.
                using (App app = new App(device: "network=0"))
                {
                    app.Login();
                    app.Key(Keys.NumPad1);
                    app.Click("btnUpload");
                    app.WaitForMessage("网络连接失败！");
                    app.Click("btnReturn");
                    app.Click("btnExit");
                    app.Click("btnDownload");
                    // Clearing here makes the waits below and the final Single count only the
                    // messages from the update clicks.
                    app.ClearMessages();
                    app.Click("btnUpdate");
                    app.WaitForMessage("网络连接失败！");
                    // Tried again once connected, the failed job is reported once.
                    app.SetDevice("network=1");
                    app.Click("btnUpdate");
                    app.WaitForMessage("下载数据失败!");
                    // The pause gives a late second report time to arrive before the count is
                    // taken.
                    Thread.Sleep(1000);
                    lock (app.Messages) Assert.Single(app.Messages, m => m == "下载数据失败!");
                }
            }
            finally
            {
                // TransMgr is global, so the handler is removed even when an assertion fails.
                GlobalCache.Instance.TransMgr.TransNotify -= record;
            }
        }
    }
}
