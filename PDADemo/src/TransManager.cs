/*
 * Runs background transfer jobs on a worker thread driven by native auto-reset events, one per
 * transfer type. Send signals the event at a TransType's index. TransThreadProc waits on all of
 * the events and treats the returned index as the TransType. It then runs the matching job (stop,
 * user download, scan-form upload, update download or clock sync) and raises TransNotify with
 * Start before the job and Succeed or Faild after it. Start must be called to create the thread,
 * and Stop signals event 0.
 */
using System;
using System.Diagnostics;
using Urovo;
using PDADemo.Config;

namespace PDADemo
{
    /// <summary>
    /// Event data for TransNotify: the transfer type that woke the worker and its stage, Start,
    /// Succeed or Faild.
    /// </summary>
    public class TransNotifyEventArgs : EventArgs
    {
        private TransType transType;
        public TransStatus TransactStatus
        {
            get { return transStatus; }
        }
        private TransStatus transStatus;
        public TransType TransactType
        {
            get { return transType; }
        }
        public TransNotifyEventArgs(TransType type, TransStatus status)
        {
            transType = type;
            transStatus = status;
        }
    }

    public class TransManager
    {
        /// <summary>
        /// Number of native events, and so of TransType indexes usable by Send and the wait; a type
        /// whose value is 5 or more would index past hEvent.
        /// </summary>
        private const int eventCount = 5;

        public event TransactNotifyEventHandler TransNotify;

        /// <summary>
        /// Subscribers are called synchronously on the raising thread, which for transfer progress
        /// is the worker thread.
        /// </summary>
        protected virtual void OnTransNotify(TransNotifyEventArgs e)
        {
            if (this.TransNotify != null)
            {
                this.TransNotify(this, e);
            }
        }
        #region private vars
        /// <summary>
        /// Pending upload entries keyed by a long. Because this is a field, entries left when a
        /// batch stops on failure are still present when the next Upload pass calls GetUploadData.
        /// </summary>
        private System.Collections.Generic.SortedList<long, PDAService.ScanFormEntity> UploadMsgQueue
            = new System.Collections.Generic.SortedList<long, PDAService.ScanFormEntity>();
        /// <summary>
        /// Index i is the event for TransType value i.
        /// </summary>
        private IntPtr[] hEvent = new IntPtr[eventCount];
        public bool IsThreadStopped = true;
        #endregion

        #region constructor and destructor
        public TransManager()
        {
            for (int i = 0; i < eventCount; i++)
            {
                // Auto-reset and initially unsignalled, so each signal satisfies one wait and is
                // cleared by it.
                hEvent[i] = Win32.CreateEvent(IntPtr.Zero, false, false, null);
            }
        }

        /// <summary>
        /// The handles are closed only when the object is finalized, so they live as long as the
        /// TransManager is reachable.
        /// </summary>
        ~TransManager()
        {
            for (int i = 0; i < eventCount; i++)
            {
                Win32.CloseHandle(hEvent[i]);
            }
        }
        #endregion

        /// <summary>
        /// Each call starts a new thread running the loop. IsThreadStopped turns true again only
        /// when the Stop case is handled.
        /// </summary>
        public bool Start()
        {
            System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ThreadStart(TransThreadProc));
            th.Start();
            IsThreadStopped = false;
            return true;
        }

        public void Stop()
        {
            logger.Info("Stop Transfer Management");
            // Signals event 0, which the loop handles as Stop only if TransType.Stop is 0; a job
            // already running finishes first.
            Win32.EventModify(hEvent[0], (uint)(Win32.EVENT_MODIFY.SET | Win32.EVENT_MODIFY.RESET));
        }



        private void TransThreadProc()
        {

            while (true)
            {
                // Blocks with the infinite timeout until any event is signalled and returns its
                // index; when several are set, the lowest index is returned, so lower TransType
                // values are served first.
                uint uiResult = Win32.WaitForMultipleObjects(eventCount, hEvent, false, UInt32.MaxValue);
                // Stays false unless a job reports success, so a missing network or an exception
                // ends as Faild.
                bool result = false;
                // Start is raised on every wake-up, including Stop, before any work is done.
                OnTransNotify(new TransNotifyEventArgs((TransType)uiResult, TransStatus.Start));
                switch (uiResult)
                {
                    case ((uint)TransType.Stop):
                        IsThreadStopped = true;
                        // Returning here skips the closing notification, so Stop produces only a
                        // Start notification.
                        return;

                    case ((uint)TransType.DownSysUser):
                        try
                        {
                            // Each job first checks the network; when that returns false, no
                            // transfer is attempted.
                            if (I60X0.CheckNetworkStat())
                            {
                                logger.Debug("Download SysUser start!");
                                result = SysUser.DownloadSysUser();
                                logger.Debug("Download SysUser end!");
                            }
                            else
                            {
                                logger.Debug("Download SysUser - CheckNetworkStat() = false");
                            }
                        }
                        catch (Exception e)
                        {
                            logger.ErrorException("下载用户信息发生异常!", e);
                        }
                        break;
                    case ((uint)TransType.Upload):
                        try
                        {
                            if (I60X0.CheckNetworkStat())
                            {
                                logger.Debug("Upload data  start!");
                                // An uploadType setting of 0 uploads in one call; any other value
                                // loads pending entries into UploadMsgQueue and uploads them batch
                                // by batch.
                                if (Configuration.Instance.GetInt("uploadType") == 0)
                                {
                                    result = ScanForm.UploadScanForm();
                                }
                                else
                                {
                                    ScanForm.GetUploadData(UploadMsgQueue);
                                    // The loop ends only when UploadScanForm empties the queue or
                                    // returns false, and the last batch's result is the one
                                    // reported.
                                    while (UploadMsgQueue.Count > 0)
                                    {
                                        result = ScanForm.UploadScanForm(UploadMsgQueue);
                                        if (result == false)//如果出错就立即退出，下次重新开始
                                            break;
                                    }
                                }

                                logger.Debug("Upload data  end! result=" + result.ToString());
                            }
                            else
                            {
                                logger.Debug("Upload data - CheckNetworkStat() = false");
                            }
                        }
                        catch (Exception e)
                        {
                            logger.ErrorException("数据传送传输中发生异常!", e);
                        }
                        break;


                    case ((uint)TransType.Update):
                        try
                        {
                            if (I60X0.CheckNetworkStat())
                            {
                                logger.Debug("Update  start!");
                                int res = SysUpdate.DownloadPatch();
                                // Any code other than 3 from DownloadPatch counts as success.
                                result = (res != 3);
                                logger.Debug("Update  end!");
                            }
                            else
                            {
                                logger.Debug("Update - CheckNetworkStat() = false");
                            }
                        }
                        catch (Exception e)
                        {
                            logger.ErrorException("数据传送传输中发生异常!", e);
                        }
                        break;

                    case ((uint)TransType.GetTimer):
                        bool bTimerOk = false;
                        try
                        {
                            if (I60X0.CheckNetworkStat())
                            {
                                PDAService.PDAService server = Webservice.GetWebservice(1);
                                DateTime dt = server.GetServerSyncTime();
                                result = true;
                                bTimerOk = true;
                                Win32.SYSTEMTIME st = new Win32.SYSTEMTIME(dt);
                                // SetLocalTime applies the server time to the device clock as
                                // local time.
                                Win32.SetLocalTime(st);
                                logger.Info("对时成功!");
                            }
                        }
                        catch (Exception e)
                        {
                            logger.ErrorException("对时异常!", e);
                        }
                        // When the clock was not set, because there was no network or an exception
                        // occurred, the user-download event is signalled so that job runs on a
                        // later pass.
                        if (bTimerOk == false)
                            Win32.EventModify(hEvent[(int)TransType.DownSysUser], (uint)(Win32.EVENT_MODIFY.SET | Win32.EVENT_MODIFY.RESET));

                        break;
                    // Any other return value, including a wait failure, lands here and is still
                    // reported, cast to TransType, as Faild.
                    default:
                        break;
                }

                OnTransNotify(new TransNotifyEventArgs((TransType)uiResult, result ? TransStatus.Succeed : TransStatus.Faild));
            }
        }

        public void Send(TransType type)
        {
            // The worker handles the signal on its next wait; repeated sends before then are not
            // counted separately, since an event holds only a signalled or unsignalled state.
            Win32.EventModify(hEvent[(int)type], (uint)(Win32.EVENT_MODIFY.SET | Win32.EVENT_MODIFY.RESET));
        }

        private static NLog.Logger logger = NLog.LogManager.GetLogger("Trans");
    }
}
