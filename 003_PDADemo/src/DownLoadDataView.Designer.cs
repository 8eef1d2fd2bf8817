namespace PDADemo
{
	using System;
	using System.Windows.Forms;

	using Microsoft.CompactFramework.Design;

	using PDADemo.PDAService;
	
	public partial class DownLoadDataView : BaseView
	{	
		public DownLoadDataView()
		{
		}

		protected override void Dispose(bool disposing)
		{
		}

		public void OnConnectStart()
		{
			GlobalCache.Instance.IsShowMessageBox = false;
			btnStart.Enabled = false;
		}

		public void ConnectNotify(object sender, ConnectNotifyEventArgs args)
		{
			if (args.Type == EventType.CONNECT)
			{
				switch (args.ConnectResult)
				{
					case ConnState.CONNECT_FAIL:
						ShowProgress("Connect service fail", true);
						btnStart.Enabled = true;
						break;
					case ConnState.CONNECT_TIMEOUT:
						ShowProgress("Connect service timeout", true);
						btnStart.Enabled = true;
						break;
					case ConnState.CONNECT_SUCCESS:
						break;
				}
			}
		}

		public void TransactNotify(object sender, TransNotifyEventArgs args)
		{
			switch (args.TransactType)
			{
				case TransType.DOWNLOAD_FILE:
					switch (args.TransactStatus)
					{
						case TransStatus.DOWNLOAD_ACK_EXCEPTION:
							ShowProgress("Send command exception", true);
							btnStart.Enabled = true;
							break;
						case TransStatus.DOWNLOAD_ACK_FAIL:
							ShowProgress("Send command fail", true);
							btnStart.Enabled = true;
							break;
						case TransStatus.DOWNLOAD_ACK_SUCCESS:
							InitView();
							break;
					}
					break;
				case TransType.MOVE_BLOCK:
					switch (args.TransactStatus)
					{
						case TransStatus.DOWNLOAD_EXCEPTION:
							ShowProgress("Download block exception", true);
							btnStart.Enabled = true;
							break;
						case TransStatus.DOWNLOAD_FAIL:
							ShowProgress("Download block fail", true);
							btnStart.Enabled = true;
							break;
						case TransStatus.DOWNLOAD_SUCCESS:
							if (_pendingBlockCount == 0) 
								btnStart.Enabled = true;
							break;
						case TransStatus.DOWNLOAD_TERMINATE:
							btnStart.Enabled = true;
							break;
					}
					break;
				case TransType.COMMIT_FILE:
					switch (args.TransactStatus)
					{
						case TransStatus.COMMIT_EXCEPTION:
							ShowProgress("Install file fail", true);
							btnStart.Enabled = true;
							break;
						case TransStatus.COMMIT_SUCCESS:
							break;
					}
					break;
			}
		}

        public void OnTransNotify(object sender, TransNotifyEventArgs args)
        {
            switch (args.TransactType)
            {
                case TransType.DETECT_AP:
                    switch (args.TransactStatus)
                    {
                        case TransStatus.DETECT_AP_ACK_SUCCESS:
                            break;
                        case TransStatus.DETECT_AP_ACK_EXCEPTION:
                            break;
                        case TransStatus.DETECT_AP_ACK_FAIL:
                            break;
                        case TransStatus.DETECT_AP_COMPLETE:
                            break;
                    }
                    break;
                case TransType.DETECT_NET_DATA:
                    switch (args.TransactStatus)
                    {
                        case TransStatus.DETECT_NET_DATA_ACK_SUCCESS:
                            break;
                        case TransStatus.DETECT_NET_DATA_ACK_EXCEPTION:
                            break;
                        case TransStatus.DETECT_NET_DATA_ACK_FAIL:
                            break;
                        case TransStatus.DETECT_NET_DATA_COMPLETE:
                            break;
                    }
                    break;
                case TransType.DOWNLOAD_FILE:
                    switch (args.TransactStatus)
                    {
                        case TransStatus.DOWNLOAD_ACK_EXCEPTION:
                            ShowProgress("Send command exception", true);
                            break;
                        case TransStatus.DOWNLOAD_ACK_FAIL:
                            ShowProgress("Send command fail", true);
                            break;
                        case TransStatus.DOWNLOAD_ACK_SUCCESS:
                            InitView();
                            break;
                    }
                    break;
                case TransType.MOVE_BLOCK:
                    switch (args.TransactStatus)
                    {
                        case TransStatus.DOWNLOAD_EXCEPTION:
                            ShowProgress("Download block exception", true);
                            break;
                        case TransStatus.DOWNLOAD_FAIL:
                            ShowProgress("Download block fail", true);
                            break;
                        case TransStatus.DOWNLOAD_SUCCESS:
                            break;
                        case TransStatus.DOWNLOAD_TERMINATE:
                            break;
                    }
                    break;
                case TransType.COMMIT_FILE:
                    switch (args.TransactStatus)
                    {
                        case TransStatus.COMMIT_EXCEPTION:
                            ShowProgress("Install file fail", true);
                            break;
                        case TransStatus.COMMIT_SUCCESS:
                            break;
                    }
                    break;
            }
        }
	}
}
