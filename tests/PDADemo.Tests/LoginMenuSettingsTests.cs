/*
 * Drives the PDADemo forms through the App harness: logging in, the settings screen and the main
 * menu keys. Each test checks which view is shown and the last message raised. Control properties
 * are read and set only inside app.Run. The settings test restores the configuration in finally,
 * because Configuration.Instance and PDADemo.ini outlive each App.
 */
using System.IO;
using System.Windows.Forms;
using PDADemo.Config;
using PDADemo.Views;
using Xunit;

namespace PDADemo.Tests
{
    public class LoginMenuSettingsTests
    {
        [Fact]
        public void LoginRefusesEmptyFieldsAndAWrongPairThenOpensTheMenu()
        {
            using (App app = new App())
            {
                // Each refusal leaves the login view in place. The three messages say the user
                // name is empty, the password is empty, and the pair is wrong.
                app.Login("", "11111");
                Assert.Equal("用户名不能为空!", app.LastMessage);
                app.Login("11111", "");
                Assert.Equal("密码不能为空!", app.LastMessage);
                app.Login("11111", "wrong");
                Assert.Equal("用户名或密码错误!", app.LastMessage);
                Assert.IsType<LoginView>(app.View);

                // Login with no arguments signs in as 11111, as LoginUserID shows.
                app.Login();
                Assert.IsType<DefaultMenuView>(app.View);
                Assert.Equal("11111", LoginUser.LoginUserID);
            }
        }

        [Fact]
        public void SettingsShowSaveAndRefuseABadAddress()
        {
            string saved = Configuration.Instance.GetString("dataSrvUrl");
            try
            {
                using (App app = new App())
                {
                    app.Click("btnSetting");
                    BaseView view = app.View;
                    Assert.IsType<SetServiceView>(view);
                    TextBox address = app.Get<TextBox>(view, "txtDataSrv");
                    ComboBox uploadType = app.Get<ComboBox>(view, "cbUploadType");
                    CheckBox gps = app.Get<CheckBox>(view, "cbxGPS");
                    Assert.Equal(saved, app.Run(() => address.Text));
                    // The screen shows the saved address and upload type index 0, which is the
                    // state the finally block returns to.
                    Assert.Equal(0, app.Run(() => uploadType.SelectedIndex));

                    // An address of a single space counts as empty.
                    app.Run(() => address.Text = " ");
                    app.Click("btnSave");
                    Assert.Equal("服务地址不能为空!", app.LastMessage);
                    string before = File.ReadAllText(Path.Combine(App.ExeDir, "PDADemo.ini"));
                    // An address with a line break is refused. The screen stays open, and
                    // PDADemo.ini reads the same text before and after.
                    app.Run(() => address.Text = "http://a\nb");
                    app.Click("btnSave");
                    Assert.Equal("服务地址不能包含回车字符!", app.LastMessage);
                    Assert.Same(view, app.View);
                    Assert.Equal(before, File.ReadAllText(Path.Combine(App.ExeDir, "PDADemo.ini")));

                    app.Run(() => { address.Text = "http://127.0.0.1:18099/PDAService.asmx"; uploadType.SelectedIndex = 1; gps.Checked = true; });
                    app.Click("btnSave");
                    Assert.Equal("保存成功！", app.LastMessage);
                    Assert.IsType<LoginView>(app.View);

                    app.Click("btnSetting");
                    Assert.Equal("http://127.0.0.1:18099/PDAService.asmx", app.Run(() => address.Text));
                    Assert.True(app.Run(() => uploadType.SelectedIndex == 1 && gps.Checked));
                }
                // This is read after the App is disposed. The ticked checkbox is written as
                // hasGPS=1.
                string file = File.ReadAllText(Path.Combine(App.ExeDir, "PDADemo.ini"));
                Assert.Contains("dataSrvUrl=http://127.0.0.1:18099/PDAService.asmx", file);
                Assert.Contains("uploadType=1", file);
                Assert.Contains("hasGPS=1", file);
            }
            finally
            {
                // uploadType and hasGPS go back to 0, not to read-back values, which matches the
                // starting state checked above.
                Configuration.Instance.SetValue("dataSrvUrl", saved);
                Configuration.Instance.SetValue("uploadType", 0);
                Configuration.Instance.SetValue("hasGPS", 0);
                Configuration.Instance.Save();
            }
        }

        [Fact]
        public void MenuKeysOpenTheirScreensAndEscapeAsksBeforeLogout()
        {
            using (App app = new App())
            {
                app.Login();
                app.Key(Keys.NumPad1);
                Assert.IsType<ScanView>(app.View);
                app.Click("btnReturn");
                app.Key(Keys.NumPad2);
                Assert.IsType<DataQueryView>(app.View);
                // QueryType is static: NumPad2 sets it to 0 and NumPad3 sets it to 1.
                Assert.Equal(0, DataQueryView.QueryType);
                app.Click("btnReturn");
                app.Key(Keys.NumPad3);
                Assert.Equal(1, DataQueryView.QueryType);
                app.Click("btnReturn");

                // Answer is the reply the harness gives to the logout question. No keeps the menu
                // open, and btnExit with Yes returns to the login view.
                app.Answer = DialogResult.No;
                app.Key(Keys.Escape);
                Assert.Equal("确定要注销吗？", app.LastMessage);
                Assert.IsType<DefaultMenuView>(app.View);
                app.Answer = DialogResult.Yes;
                app.Click("btnExit");
                Assert.IsType<LoginView>(app.View);
            }
        }
    }
}
