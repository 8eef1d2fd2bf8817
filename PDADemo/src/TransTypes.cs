/*
 * Defines transfer status codes, transfer kind codes and the handler signature for transfer
 * notifications.
 */
using System.Net.NetworkInformation;

using PDADemo.PDAService;

namespace PDADemo
{
    public enum TransStatus
    {
        Start,
        Succeed,
        Faild,
        /// <summary>
        /// Alias sharing the value 1 with Succeed, so the two compare equal.
        /// </summary>
        Success = Succeed,
        /// <summary>
        /// Without the explicit 3 this would follow Success and take 2, the same value as Faild;
        /// later members count on from 3.
        /// </summary>
        DOWNLOAD_ACK_SUCCESS = 3,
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

    public enum TransType
    {
        Stop,
        DownSysUser,
        Upload,
        Update,
        GetTimer,
        /// <summary>
        /// These aliases share the values of Upload (2), DownSysUser (1) and Update (3). The
        /// explicit 5 below keeps DOWNLOAD_FILE from following SysUpdate into 4, which GetTimer
        /// already holds.
        /// </summary>
        UploadScan = Upload,
        DownloadSysUser = DownSysUser,
        SysUpdate = Update,
        DOWNLOAD_FILE = 5,
        MOVE_BLOCK,
        COMMIT_FILE,
        UPLOAD_FILE,
        DETECT_AP,
        DETECT_NET_DATA
    }

    public delegate void TransactNotifyEventHandler(object sender, TransNotifyEventArgs args);
}
