/*
 * Main menu view whose four buttons lead to scanning, the two data queries and logout. Each button
 * switches the parent form to another view through LoadView. OnHotKey maps keypad 1 to 3 and Esc
 * to PerformClick on the matching button, so keys and taps run the same handlers. The two query
 * buttons open the same view and differ only in the static DataQueryView.QueryType value they set
 * first.
 */
using System;
using System.Windows.Forms;
using PDADemo.Views;

namespace PDADemo
{
    public class DefaultMenuView : BaseView
    {
        private GradientButton btnScan;
        private GradientButton btnExit;
        private GradientButton btnNotUpload;
        private GradientButton btnUploaded;
        private System.ComponentModel.IContainer components = null;

        public DefaultMenuView()
        {
            InitializeComponent();
            title = "PDA数据采集演示程序--主菜单";
        }

        public override void OnLoad()
        {
            // ClearAllViews runs on every load of the menu, before focus is put on the scan
            // button.
            this.parentForm.ClearAllViews();
            this.btnScan.Focus();
        }

        public override void OnHotKey(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.NumPad1: //1
                    btnScan.PerformClick(); break;
                case Keys.NumPad2: //2
                    btnNotUpload.PerformClick(); break;
                case Keys.NumPad3: //3
                    btnUploaded.PerformClick(); break;
                case Keys.Escape: //Esc
                    btnExit.PerformClick(); break;
                default:
                    break;
            }
            // The base handler still runs for every key, including keys that have just triggered a
            // click above.
            base.OnHotKey(sender, e);
        }

        private void btnScan_Click(object sender, EventArgs e)
        {
            this.parentForm.LoadView(typeof(ScanView), true, false);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Button2 makes No the default, so the view changes only after an explicit Yes; Esc
            // reaches this same prompt.
            if (DialogResult.Yes == MessageBox.Show("确定要注销吗？", "确认", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2))
            {
                ParentForm.LoadView(typeof(LoginView), true, false);
            }
        }

        private void btnNotUpload_Click(object sender, EventArgs e)
        {
            // This handler sets 0 and btnUploaded_Click sets 1, in both cases before the same
            // LoadView call.
            DataQueryView.QueryType = 0;
            this.parentForm.LoadView(typeof(DataQueryView), true, false);
        }

        private void btnUploaded_Click(object sender, EventArgs e)
        {
            DataQueryView.QueryType = 1;
            this.parentForm.LoadView(typeof(DataQueryView), true, false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnScan = new PDADemo.GradientButton();
            this.btnExit = new PDADemo.GradientButton();
            this.btnNotUpload = new PDADemo.GradientButton();
            this.btnUploaded = new PDADemo.GradientButton();
            this.SuspendLayout();
            // 
            // btnScan
            // 
            this.btnScan.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.btnScan.Location = new System.Drawing.Point(41, 32);
            this.btnScan.Name = "btnScan";
            this.btnScan.Size = new System.Drawing.Size(159, 42);
            this.btnScan.TabIndex = 0;
            this.btnScan.Text = "条码扫描[1]";
            this.btnScan.Click += new EventHandler(this.btnScan_Click);
            // 
            // btnExit
            // 
            this.btnExit.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.btnExit.Location = new System.Drawing.Point(41, 189);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(159, 42);
            this.btnExit.TabIndex = 4;
            this.btnExit.Text = "注销[Esc]";
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            // 
            // btnNotUpload
            // 
            this.btnNotUpload.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.btnNotUpload.Location = new System.Drawing.Point(41, 80);
            this.btnNotUpload.Name = "btnNotUpload";
            this.btnNotUpload.Size = new System.Drawing.Size(159, 42);
            this.btnNotUpload.TabIndex = 0;
            this.btnNotUpload.Text = "未上传的数据[2]";
            this.btnNotUpload.Click += new EventHandler(this.btnNotUpload_Click);
            // 
            // btnUploaded
            // 
            this.btnUploaded.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular);
            this.btnUploaded.Location = new System.Drawing.Point(41, 128);
            this.btnUploaded.Name = "btnUploaded";
            this.btnUploaded.Size = new System.Drawing.Size(159, 42);
            this.btnUploaded.TabIndex = 0;
            this.btnUploaded.Text = "已上传的数据[3]";
            this.btnUploaded.Click += new EventHandler(this.btnUploaded_Click);
            // 
            // DefaultMenuView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnUploaded);
            this.Controls.Add(this.btnNotUpload);
            this.Controls.Add(this.btnScan);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.Name = "DefaultMenuView";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
