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

		/// <summary>
		/// Collects text into the pending message, which starts with the first Write after a
		/// WriteLine.
		/// </summary>
		public override unsafe void Write(string Message)
		{
			if(NeedIndent && !m_bWritingIndent)
			{
				// WriteIndent writes the indentation through Write itself.
				m_bWritingIndent = true;
				WriteIndent();
				m_bWritingIndent = false;
			}
			if(m_pLogMsgCxx == null)
			{
				m_pLogMsgCxx = NativeMethodsITLogLib2.ITLogMsg_ctor((ITLogMsgX*)NativeMethodsITLogLib2.@new(8u));
			}
			if(!m_bWaitForWriteLineToOutput)
			{
				NativeMethodsITLogLib2.ITLogMsg_Create(m_pLogMsgCxx, Name, "Trace", ITLogLevel.LEVEL_INFO, "StdLog");
				m_bWaitForWriteLineToOutput = true;
			}
			NativeMethodsITLogLib2.ITLogMsg_Add(m_pLogMsgCxx, Message);
		}

		/// <summary>
		/// Adds the text and sends the message.
		/// </summary>
		public override unsafe void WriteLine(string Message)
		{
			Write(Message);
			NativeMethodsITLogLib2.ITLogMsg_Send(m_pLogMsgCxx);
			m_bWaitForWriteLineToOutput = false;
			NeedIndent = true;
		}

		// <summary>
		// Closes ITLogMsg LogMsg instance.
		// </summary>
		public override unsafe void Close()
		{
			// Sends any pending message before deinitializing. Deinitializing shuts down the whole
			// library, not just this listener.
			NativeMethodsITLogLib2.ITLogMsg_Send(m_pLogMsgCxx);
			NativeMethodsITLogLib2.ITLogLib_Deinitialize();
		}
	}
}
