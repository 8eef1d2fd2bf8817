/*
 * Drives the whole application through the App test harness. One test checks that a first start
 * with a new database leaves the login view showing, the database file created and the three
 * manager threads running. The other checks that exit asks for confirmation, and when confirmed
 * stops those threads and ends the UI thread.
 */
using System.IO;
using Xunit;

namespace PDADemo.Tests
{
    public class StartExitTests
    {
        [Fact]
        public void FirstStartMakesTheDatabaseRunsTheManagersAndShowsLogin()
        {
            using (App app = new App(newDatabase: true))
            {
                Assert.IsType<LoginView>(app.View);
                Assert.True(File.Exists(Path.Combine(App.ExeDir, "PDADEMO.sdf")));
                // The account 11111 with password 11111 must exist as soon as the database has
                // been created.
                Assert.True(SysUser.LoginCheck("11111", "11111"));
                GlobalCache cache = GlobalCache.Instance;
                Assert.False(cache.PowerMgr.IsThreadStopped);
                Assert.False(cache.TransMgr.IsThreadStopped);
                Assert.False(cache.BarcodeMgr.IsThreadStopped);
                Assert.Equal("PDA数据采集演示程序--用户登录", app.Run(() => app.Form.lblTitle.Text));
            }
        }

        [Fact]
        public void ExitAsksThenStopsTheStartedManagersAndClosesTheWindow()
        {
            App app = new App();
            // With the answer set to No, the confirmation message still appears but the window
            // must stay visible.
            app.Answer = System.Windows.Forms.DialogResult.No;
            app.Click("btnExit");
            app.WaitForMessage("确定要退出系统吗？");
            Assert.True(app.Run(() => app.Form.Visible));

            app.Answer = System.Windows.Forms.DialogResult.Yes;
            // Posted with BeginInvoke so the test thread does not wait on a click that closes the
            // form and ends the UI thread.
            app.Form.BeginInvoke(new System.Action(() => app.Get<GradientButton>(app.View, "btnExit").PerformClick()));
            Assert.True(app.WaitClosed(), "the UI thread did not end");
            GlobalCache cache = GlobalCache.Instance;
            Assert.True(cache.PowerMgr.IsThreadStopped && cache.TransMgr.IsThreadStopped && cache.BarcodeMgr.IsThreadStopped);
            // Disposed by hand only after the shutdown checks, since a using block would not fit
            // the mid-test close.
            app.Dispose();
        }
    }
}
