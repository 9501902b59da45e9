using System.Diagnostics;
using System.Security.Permissions;
using System.Runtime;

namespace branoZo.ITLogLib2
{
	public class ITLogTraceListener : TraceListener
	{
		protected unsafe ITLogMsgX* m_pLogMsgCxx;
		protected bool m_bWaitForWriteLineToOutput;
		protected bool m_bWritingIndent = false;

		public override void Flush() {}

		// <summary>
		// Closes ITLogMsg LogMsg instance.
		// </summary>
		public override unsafe void Close()
		{
			// Sends any pending message before deinitializing. Deinitializing shuts down the whole
			// library, not just this listener.
			NativeMethodsITLogLib2.ITLogMsg_Send(m_pLogMsgCxx);
			NativeMethodsITLogLib2.iTLogLib_Deinitialize();
		}
	}
}
