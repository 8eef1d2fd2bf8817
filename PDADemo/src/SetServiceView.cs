/*
 * Loads the data service address, upload mode and GPS flag from Configuration into the form each
 * time the view is shown, and writes all three back on Save. btnSave_Click checks the address with
 * CheckUtil.IsUsableName and then for line breaks before it sets any value. A failed check leaves
 * the configuration unchanged and puts focus back on the address box. Save and Return both go to
 * LoginView. ScanView reads the stored uploadType, and only 0 selects manual upload there.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using NLog;
using PDADemo.Config;

namespace PDADemo
{
    /// <summary>
    /// Design setting Service url
    /// </summary>
    public class SetServiceView : BaseView
    {
        private GradientButton btnSave;
        private GradientButton btnReturn;
        private System.Windows.Forms.Label lblNote;
        private System.Windows.Forms.TextBox txtDataSrv;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbUploadType;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbxGPS;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// View for the service address, upload mode and GPS flag, all kept through Configuration.
        /// </summary>
        private Logger logger = LogManager.GetLogger("SetServiceView");

        public SetServiceView()
        {
            InitializeComponent();
            title = "PDA数据采集演示程序--设置服务地址";
        }

        public override void OnLoad()
        {
            try
            {
                this.txtDataSrv.Text = Configuration.Instance.GetString("dataSrvUrl");
                // uploadType is used as a combo index: 0 is manual upload, 1 is automatic. A value
                // outside the item range throws and is logged below.
                this.cbUploadType.SelectedIndex = Configuration.Instance.GetInt("uploadType");
                // Only a stored 1 ticks the box. Any other value, such as 2, leaves it unticked.
                this.cbxGPS.Checked = Configuration.Instance.GetInt("hasGPS") == 1 ? true : false;
            }
            catch (Exception ex)
            {
                // One failing read stops the reads after it. For example, a bad dataSrvUrl read
                // leaves the combo and checkbox untouched, so they keep their earlier state.
                logger.ErrorException("初始化服务地址出错", ex);
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A null result means the address passed. Any other string is the message shown to the
            // user.
            string errStr = CheckUtil.IsUsableName(this.txtDataSrv.Text);
            if (errStr != null)
            {
                MessageBox.Show(errStr, "系统提示!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.txtDataSrv.Focus();
                return;
            }
            // The address box is multiline, so Enter would insert a line break into the stored
            // address.
            if (this.txtDataSrv.Text.IndexOf('\n') > -1)
            {
                MessageBox.Show("服务地址不能包含回车字符!", "系统提示!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                this.txtDataSrv.Focus();
                return;
            }

            // All three values are set before a single Save, so they are written together.
            Configuration.Instance.SetValue("dataSrvUrl", this.txtDataSrv.Text);
            // SelectedIndex is -1 when no item is selected, and that -1 is stored. ScanView treats
            // -1 like any non-zero value, as automatic upload.
            Configuration.Instance.SetValue("uploadType", this.cbUploadType.SelectedIndex);
            // Only 1 or 0 is written, so a stored 2 becomes 0 after the next save.
            Configuration.Instance.SetValue("hasGPS", (this.cbxGPS.Checked == true ? 1 : 0));
            Configuration.Instance.Save();
            MessageBox.Show("保存成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            // After a successful save the app goes back to the login screen rather than the main
            // menu.
            ParentForm.LoadView(typeof(LoginView), true, false);
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            // Leaving this way writes nothing, so unsaved edits are dropped.
            ParentForm.LoadView(typeof(LoginView), true, false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.btnSave = new PDADemo.GradientButton();
            this.btnReturn = new PDADemo.GradientButton();
            this.lblNote = new System.Windows.Forms.Label();
            this.txtDataSrv = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbUploadType = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbxGPS = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            this.btnSave.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnSave.Location = new System.Drawing.Point(131, 219);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(80, 30);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "保存";
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            // 
            // btnReturn
            // 
            this.btnReturn.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnReturn.Location = new System.Drawing.Point(30, 219);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(80, 30);
            this.btnReturn.TabIndex = 2;
            this.btnReturn.Text = "返回";
            this.btnReturn.Click += new EventHandler(this.btnReturn_Click);
            // 
            // lblNote
            // 
            this.lblNote.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.lblNote.Location = new System.Drawing.Point(15, 11);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(174, 19);
            this.lblNote.Text = "设置服务地址:";
            // 
            // txtDataSrv
            // 
            this.txtDataSrv.Location = new System.Drawing.Point(15, 33);
            this.txtDataSrv.Multiline = true;
            this.txtDataSrv.Name = "txtDataSrv";
            this.txtDataSrv.Size = new System.Drawing.Size(210, 51);
            this.txtDataSrv.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label2.Location = new System.Drawing.Point(15, 97);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(99, 19);
            this.label2.Text = "数据上传方式:";
            // 
            // cbUploadType
            // 
            this.cbUploadType.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.cbUploadType.Items.Add("手动上传");
            this.cbUploadType.Items.Add("自动上传");
            this.cbUploadType.Location = new System.Drawing.Point(122, 96);
            this.cbUploadType.Name = "cbUploadType";
            this.cbUploadType.Size = new System.Drawing.Size(102, 21);
            this.cbUploadType.TabIndex = 9;

            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.label1.Location = new System.Drawing.Point(15, 131);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 19);
            this.label1.Text = "是否开启GPS:";
            // 
            // cbxGPS
            // 
            this.cbxGPS.Location = new System.Drawing.Point(120, 129);
            this.cbxGPS.Name = "cbxGPS";
            this.cbxGPS.Size = new System.Drawing.Size(26, 19);
            this.cbxGPS.TabIndex = 13;
            this.cbxGPS.Text = "checkBox1";
            // 
            // SetServiceView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cbxGPS);
            this.Controls.Add(this.cbUploadType);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtDataSrv);
            this.Controls.Add(this.lblNote);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnReturn);
            this.Name = "SetServiceView";
            this.ResumeLayout(false);

        }
    }
}
