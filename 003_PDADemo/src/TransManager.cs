using System.Net.NetworkInformation;

using PDADemo.PDAService;

namespace PDADemo
{
    /// <summary>
    /// DownLoadDataView switches on these values, so renaming or removing one breaks its handlers.
    /// </summary>
    public enum TransStatus
    {
        DOWNLOAD_ACK_SUCCESS,
        DOWNLOAD_ACK_FAIL,
        DOWNLOAD_ACK_EXCEPTION,
        DOWNLOAD_SUCCESS,
        DOWNLOAD_FAIL,
        DOWNLOAD_EXCEPTION,
        DOWNLOAD_TERMINATE,
        COMMIT_SUCCESS,
        COMMIT_EXCEPTION,
        UPLOAD_ACK_SUCCESS,
        UPLOAD_ACK_FAIL,
        UPLOAD_ACK_EXCEPTION,
        UPLOAD_SUCCESS,
        UPLOAD_FAIL,
        UPLOAD_EXCEPTION,
        UPLOAD_TERMINATE,
        DETECT_AP_ACK_SUCCESS,
        DETECT_AP_ACK_EXCEPTION,
        DETECT_AP_ACK_FAIL,
        DETECT_AP_COMPLETE,
        DETECT_NET_DATA_ACK_SUCCESS,
        DETECT_NET_DATA_ACK_EXCEPTION,
        DETECT_NET_DATA_ACK_FAIL,
        DETECT_NET_DATA_COMPLETE
    }

    /// <summary>
    /// Each type pairs with its own status group, for example MOVE_BLOCK with the DOWNLOAD_
    /// statuses.
    /// </summary>
    public enum TransType
    {
        DOWNLOAD_FILE,
        MOVE_BLOCK,
        COMMIT_FILE,
        UPLOAD_FILE,
        DETECT_AP,
        DETECT_NET_DATA
    }

    /// <summary>
    /// Views such as DownLoadDataView subscribe with methods of this shape to show progress and
    /// re-enable buttons.
    /// </summary>
    public delegate void TransactNotifyEventHandler(object sender, TransNotifyEventArgs args);

    public class TransManager
    {
        public void Stop() {}
        public void Send(TransType type) {}

        public event TransactNotifyEventHandler TransNotify;

        protected virtual void OnTransNotify(TransNotifyEventArgs args)
        {
            // The null-conditional call lets a notification be raised safely when no view has
            // subscribed.
            TransNotify?.Invoke(this, args);
        }
    }
}
