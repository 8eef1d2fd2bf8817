/*
 * Serves as the base user control for pages shown in a MainForm, holding a page title, a scan
 * flag, a clear-view flag and a MainForm reference behind plain properties. The load, unload,
 * barcode and GPS hooks are empty virtual methods for subclasses to override. Only the hotkey hook
 * has default behaviour: Up and Down move focus among the page's controls through FocusControl.
 */
using System.Windows.Forms;
using Microsoft.CompactFramework.Design;

using PDADemo.Config;

namespace PDADemo
{
    /// <summary>
    /// 视图的基类。
    /// </summary>
    [DesktopCompatible(true)]
    public partial class BaseView : UserControl
    {
        /// <summary>
        /// 是否可以扫描条码
        /// </summary>
        protected bool acceptScan;

        /// <summary>
        /// 页面标题，在主界面显示
        /// </summary>
        protected string title;

        /// <summary>
        /// 是否需要清空主界面
        /// </summary>
        protected bool needClearView = true;

        /// <summary>
        /// 该页面所属的主页面
        /// </summary>
        protected MainForm parentForm;

        /// <summary>
        /// 初始化一个实例
        /// </summary>
        public BaseView()
        {
            // Sets DPI-based autoscaling and the 240 by 265 default size defined in the designer
            // part.
            InitializeComponent();
        }

        #region 属性：AcceptScan, Title, NeedClearView, ParentForm

        public bool AcceptScan
        {
            get { return acceptScan; }
            set { this.acceptScan = value; }
        }

        public string Title
        {
            get { return title; }
            set { this.title = value; }
        }
        /// <summary>
        /// Starts as true because of the field initializer, unlike AcceptScan, which defaults to
        /// false.
        /// </summary>
        public bool NeedClearView
        {
            get { return needClearView; }
            set { this.needClearView = value; }
        }
        public MainForm ParentForm
        {
            get { return parentForm; }
            set { this.parentForm = value; }

        }

        #endregion

        #region 基类的事件

        /// <summary>
        /// 在页面载入 parentForm 时
        /// </summary>
        public virtual void OnLoad()
        {

        }

        /// <summary>
        /// 在页面从 parentForm 卸载时
        /// </summary>
        public virtual void OnUnload()
        {

        }

        /// <summary>
        /// 在收到条码数据后
        /// </summary>
        /// <param name="scanStr">扫描得到的数据</param>
        /// <remarks>Receives barcodes only while AcceptScan is true.</remarks>
        public virtual void OnGetBarcode(string scanStr)
        {

        }

        /// <summary>
        /// 在发生GPS定位事件后
        /// </summary>
        /// <param name="longitude">经度</param>
        /// <param name="latitude">纬度</param>
        public virtual void OnSetGPSPoint(double longitude, double latitude)
        {
            return;
        }

        /// <summary>
        /// 在按下修改快捷键时
        /// </summary>
        /// <param name="sender">事件触发者</param>
        /// <param name="e">参数对象</param>
        public virtual void OnHotKey(object sender, KeyEventArgs e)
        {
            // Only Up and Down are handled, and other keys do nothing here. For example, pressing
            // Down calls FocusControl(true).
            switch (e.KeyCode)
            {
                case Keys.Up:
                    this.FocusControl(false);
                    break;
                case Keys.Down:
                    this.FocusControl(true);
                    break;
            }
        }

        #endregion

        protected void FocusControl(bool forward)
        {
            // Only direct children are checked, and Focused is true only on the control that holds
            // focus. If focus sits inside a nested container, no match is found and focus does not
            // move.
            foreach (Control c in Controls)
                if (c.Focused)
                {
                    // Moves focus to the next tab stop, descending into containers and wrapping
                    // from the last control to the first. The break stops the loop after the first
                    // move.
                    SelectNextControl(c, forward, true, true, true);
                    break;
                }

        }
    }
}
