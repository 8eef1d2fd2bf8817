using System;

namespace PDADemo
{
	/// <summary>
	/// Carries one type and status pair; views switch on the type first, then the status.
	/// </summary>
	public class TransNotifyEventArgs : EventArgs
	{ 
		public TransStatus TransactStatus { get; }
		public TransType TransactType { get; }
	}
}
