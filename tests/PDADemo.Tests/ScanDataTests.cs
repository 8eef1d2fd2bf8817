/*
 * Covers barcodes from the scan screen down to the ScanForm table: typed and scanned adds, refused
 * blanks, duplicate deletes, column sorting, the pending and uploaded query lists, and the upload
 * queue. Each test first empties the scans with Db.ClearScans, because the table is shared by
 * every test and every App.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PDADemo.PDAService;
using PDADemo.Views;
using Xunit;

namespace PDADemo.Tests
{
    public class ScanDataTests
    {
        static string[] Rows(App app, ListView list)
        {
            // Collects the item texts inside app.Run, as every control access in these tests does.
            return app.Run(() => { List<string> rows = new List<string>(); foreach (ListViewItem i in list.Items) rows.Add(i.Text); return rows.ToArray(); });
        }

        [Fact]
        public void TypedAndScannedBarcodesAreListedCountedStoredAndSorted()
        {
            Db.ClearScans();
            using (App app = new App())
            {
                app.Login();
                app.Key(Keys.NumPad1);
                BaseView view = app.View;
                TextBox barcode = app.Get<TextBox>(view, "txtBarcode");
                ListView list = app.Get<ListView>(view, "lstView");
                app.Run(() => barcode.Text = "B002");
                app.Click("btnAdd");
                // Lines appended to scan.txt in the device folder arrive as scans, so A001 and
                // C003 join the typed B002.
                File.AppendAllText(Path.Combine(app.DeviceDir, "scan.txt"), "A001\nC003\n");
                app.WaitFor(() => list.Items.Count == 3, "two scanned barcodes");
                Assert.Equal("3", app.Run(() => app.Get<TextBox>(view, "txtCount").Text));
                Assert.Equal(3, Db.Count("ScanForm where UserID = '11111' and Status = 0"));
                // The scan time column must use the yyyy-MM-dd HH:mm:ss form.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", app.Run(() => list.Items[0].SubItems[1].Text));

                app.Run(() => barcode.Text = "");
                app.Click("btnAdd");
                Assert.Equal(3, app.Run(() => list.Items.Count));

                // A barcode already in the list brings up the delete question. With the harness's
                // reply, the row leaves both the list and the table.
                app.Run(() => barcode.Text = "A001");
                app.Click("btnAdd");
                Assert.Equal("条码已经存在，是否要删除？", app.LastMessage);
                Assert.Equal(new[] { "B002", "C003" }, Rows(app, list));
                Assert.Equal(0, Db.Count("ScanForm where Barcode = 'A001'"));

                // The handler is private, so it is found and invoked by reflection with a click on
                // column 0. The first click sorts descending and the second sorts ascending.
                MethodInfo columnClick = view.GetType().GetMethod("lstView_ColumnClick", BindingFlags.NonPublic | BindingFlags.Instance);
                app.Run(() => columnClick.Invoke(view, new object[] { list, new ColumnClickEventArgs(0) }));
                Assert.Equal(new[] { "C003", "B002" }, Rows(app, list));
                app.Run(() => columnClick.Invoke(view, new object[] { list, new ColumnClickEventArgs(0) }));
                Assert.Equal(new[] { "B002", "C003" }, Rows(app, list));
            }
        }

        [Fact]
        public void PendingAndUploadedListsShowTheirRowsAndCounts()
        {
            Db.ClearScans();
            Db.Scalar("insert into ScanForm (Barcode, UserID) values ('P1', '11111')");
            Db.Scalar("insert into ScanForm (Barcode, UserID) values ('P2', '11111')");
            // P1 and P2 leave Status at its default and must show as pending. U1 is marked
            // uploaded.
            Db.Scalar("insert into ScanForm (Barcode, UserID, Status) values ('U1', '11111', 1)");
            using (App app = new App())
            {
                app.Login();
                app.Key(Keys.NumPad2);
                BaseView view = app.View;
                Assert.Equal("未上传的数据 2 笔", app.Run(() => app.Get<Label>(view, "lblCount").Text));
                Assert.Equal(new[] { "P1", "P2" }, Rows(app, app.Get<ListView>(view, "lstView")));
                app.Click("btnReturn");
                app.Key(Keys.NumPad3);
                // The view fetched after NumPad2 is read again here, so the query screen must be
                // the same instance, refilled with the uploaded rows.
                Assert.Equal("已上传的数据 1 笔", app.Run(() => app.Get<Label>(view, "lblCount").Text));
                Assert.Equal(new[] { "U1" }, Rows(app, app.Get<ListView>(view, "lstView")));
            }
        }

        [Fact]
        public void DeleteRemovesEveryRowOfABarcodeAndTheQueueTakesOnlyNewPendingRows()
        {
            Db.ClearScans();
            foreach (string code in new[] { "X1", "X1", "X2", "X3" })
                ScanForm.InsertScanForm(new ScanFormEntity { Barcode = code, UserID = "11111" });
            // X3 is marked uploaded, so once both X1 rows are deleted only X2 is pending.
            Db.Scalar("update ScanForm set Status = 1 where Barcode = 'X3'");
            ScanForm.DeleteScanForm("X1");
            Assert.Equal(0, Db.Count("ScanForm where Barcode = 'X1'"));

            SortedList<long, ScanFormEntity> queue = new SortedList<long, ScanFormEntity>();
            ScanForm.GetUploadData(queue);
            Assert.Equal(new[] { "X2" }, new List<ScanFormEntity>(queue.Values).ConvertAll(e => e.Barcode).ToArray());
            ScanForm.InsertScanForm(new ScanFormEntity { Barcode = "X4", UserID = "11111" });
            // The queue is filled again without being cleared. X2 stays in it once, and only X4 is
            // added.
            ScanForm.GetUploadData(queue);
            Assert.Equal(new[] { "X2", "X4" }, new List<ScanFormEntity>(queue.Values).ConvertAll(e => e.Barcode).ToArray());
        }
    }
}
