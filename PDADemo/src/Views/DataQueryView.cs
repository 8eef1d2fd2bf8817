/*
 * Shows each ScanForm row whose Status equals the static QueryType, with its barcode and scan
 * time, under a count line. QueryType is shared by every instance, so it must be set before the
 * view loads. OnLoad refills the list only when the base view's needClearView flag is set, and
 * clears the flag, so a later load keeps the rows already shown. F11 and the return button both go
 * back to the menu, and a column click sorts through Helper.SortListView.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlServerCe;
using NLog;

namespace PDADemo.Views
{
    public class DataQueryView : BaseView
    {
        ListView lstView;
        ColumnHeader columnHeader1;
        ColumnHeader columnHeader2;
        GradientButton btnReturn;
        Label lblCount;

        Logger logger = LogManager.GetLogger("DataQueryView");
        /// <summary>
        /// 0 selects unsent rows and the unsent wording in the count; any other value is matched as
        /// the Status and shows the uploaded wording.
        /// </summary>
        private static int queryType = 0;


        public static int QueryType
        {
            get { return DataQueryView.queryType; }
            set { DataQueryView.queryType = value; }
        }


        public DataQueryView()
        {
            InitializeComponent();
            this.SuspendLayout();

            // The two columns are added here, after InitializeComponent, as ColHeader objects with
            // widths 90 and 120.
            columnHeader1 = new ColHeader("条码", 90, HorizontalAlignment.Left, true);
            columnHeader2 = new ColHeader("扫描时间", 120, HorizontalAlignment.Left, true);
            lstView.Columns.Add(columnHeader1);
            lstView.Columns.Add(columnHeader2);

            title = "PDA数据采集演示程序--数据查看";
            this.ResumeLayout(false);
        }

        private void LoadData()
        {
            string sql = string.Format("select Barcode, ScanDate from ScanForm where Status = {0}", queryType);

            SqlCeDataReader dr = null;
            try
            {
                dr = SQLHelper.ExecuteReader(sql, null);
                ListViewItem lvItem = null;

                while (dr.Read())
                {
                    string[] lvSubItems = new string[2];
                    lvSubItems[0] = dr.GetString(0);
                    lvSubItems[1] = dr.GetDateTime(1).ToString("yyyy-MM-dd HH:mm:ss");
                    lvItem = new ListViewItem(lvSubItems);
                    lstView.Items.Add(lvItem);
                }
            }
            catch (Exception ex)
            {
                logger.ErrorException("LoadData()", ex);
                // The flag is raised only while the error box is up and is lowered afterwards.
                GlobalCache.Instance.IsShowMessageBox = true;
                MessageBox.Show("读取数据出错！", "错误提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                GlobalCache.Instance.IsShowMessageBox = false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                }
            }

            // The count reflects whatever rows were added, including when a read error stopped the
            // loop partway.
            if (queryType == 0)
            {
                lblCount.Text = string.Format("未上传的数据 {0} 笔", lstView.Items.Count);
            }
            else
            {
                lblCount.Text = string.Format("已上传的数据 {0} 笔", lstView.Items.Count);
            }
        }

        public override void OnLoad()
        {
            if (needClearView)
            {
                needClearView = false;
                lstView.Items.Clear();
                LoadData();
            }
        }

        public override void OnHotKey(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.F11:
                    // PerformClick routes the key through the button's own handler, so both paths
                    // load the menu view.
                    btnReturn.PerformClick();
                    break;
                default:
                    break;
            }
            // The base handler still runs for every key, including F11.
            base.OnHotKey(sender, e);
        }

        private void btnReturn_Click(object sender, EventArgs e)
        {
            parentForm.LoadView(typeof(DefaultMenuView), true, false);
        }

        private void lstView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            Helper.SortListView(lstView, e);
        }

        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstView = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.btnReturn = new PDADemo.GradientButton();
            this.lblCount = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lstView
            // 
            this.lstView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.lstView.Location = new System.Drawing.Point(10, 36);
            this.lstView.Name = "lstView";
            this.lstView.Size = new System.Drawing.Size(220, 173);
            this.lstView.TabIndex = 7;
            this.lstView.View = System.Windows.Forms.View.Details;
            this.lstView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lstView_ColumnClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "ColumnHeader";
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "ColumnHeader";
            // 
            // btnReturn
            // 
            this.btnReturn.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular);
            this.btnReturn.Location = new System.Drawing.Point(69, 223);
            this.btnReturn.Name = "btnReturn";
            this.btnReturn.Size = new System.Drawing.Size(98, 28);
            this.btnReturn.TabIndex = 5;
            this.btnReturn.Text = "返回(S1)";
            this.btnReturn.Click += new System.EventHandler(this.btnReturn_Click);
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(12, 13);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(218, 17);
            this.lblCount.Text = "lblCount";
            // 
            // DataQueryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.lstView);
            this.Controls.Add(this.btnReturn);
            this.Name = "DataQueryView";
            this.ResumeLayout(false);

        }

        #endregion
    }


}
