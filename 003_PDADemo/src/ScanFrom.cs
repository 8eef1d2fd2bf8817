using PDADemo.PDAService;

namespace PDADemo
{
    /// <summary>
    /// Static helpers for scan form records; callers keep no instance.
    /// </summary>
    public class ScanFrom
    {
        public static void InsertScanForm(ScanFormEntity scanFormEntity) {}
        public static void DeleteScanForm(string scanFormSerial) {}
        public static void DeleteScanForm(int scanFormSerial) {}
        /// <summary>
        /// The caller's list is filled in place, sorted by its long key.
        /// </summary>
        public static void GetUploadData(System.Collections.Generic.SortedList<long, ScanFormEntity> uploadDataList) {}
    }
}
