/*
 * Wraps a native logging library for .NET: static ITLogLib calls set up the library and open or
 * close named channels, ITOutputLogChannel sends quick one-line entries to a channel, and ITLogMsg
 * builds a message piece by piece before sending it. Every public member forwards to
 * NativeMethodsITLogLib2, passing managed strings or pointers to native objects.
 * ITLogLib.Initialize is expected before logging, since an uninitialized library makes QuickLog
 * fail. Each ITLogMsg owns one native message object: it allocates the object at construction and
 * destroys it in its finalizer, which first sends any message still pending.
 */
using System;
using System.Globalization;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Reflection;

namespace branoZo.ITLogLib2
{
	/// <summary>
	/// Each level is a separate bit, so levels can be combined; for example, LEVEL_ERROR |
	/// LEVEL_ALARM is 0x000C.
	/// </summary>
	[Flags]
	public enum ITLogLevel
	{
		LEVEL_ALARM		= 0x0008,
		LEVEL_ERROR		= 0x0004,
		LEVEL_WARNING	= 0x0002,
		LEVEL_INFO		= 0x0001,
	};

	/// <summary>
	/// Stands in for a 16-byte native object and is handled only through pointers; copying and
	/// destruction go to native code.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size=16)]
	internal struct CCStrStream
	{
		[SpecialName]
		public static unsafe void op_Assign(CCStrStream* pThis, CCStrStream* pOther)
		{
			NativeMethodsITLogLib2.CCStrStream_AssignOperator(pThis, pOther);
		}
		[SpecialName]
		public static unsafe void Destruct(CCStrStream* pThis)
		{
			NativeMethodsITLogLib2.CCStrStream_Destructor(pThis);
		}
	}

	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size=8)]
	unsafe public struct ITLogMsgX
	{
	}

	/// <summary>
	/// Has no managed layout and is only reached through the pointer that StdString_FromSzStr
	/// returns.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential)]
	internal struct StdString
	{
	}

	public partial class ITOutputLogChannel
	{
		string m_Name;

		/// <summary>
		/// Keeps the name twice: as a managed string for Name and CreateLogMsg, and as a native
		/// string whose C string is passed to the native channel calls.
		/// </summary>
		internal unsafe ITOutputLogChannel(string Name)
		{
			m_Name = Name;
			m_pNameAsCxxString = NativeMethodsITLogLib2.StdString_FromSzStr(Name);
		}

		/// <summary>
		/// Uses LEVEL_INFO.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool QuickLog(string Module, string Case, string Text) => QuickLog(Module, Case, Text, ITLogLevel.LEVEL_INFO);

		/// <summary>
		/// Passes the channel name as the C string of the native copy made in the constructor.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool QuickLog(string Module, string Case, string Text, ITLogLevel LogLevel) =>
			NativeMethodsITLogLib2.ITLogLib_QuickLog(Module, Case, Text, LogLevel, GetNameAsSzStr());

		public ITLogMsg CreateLogMsg(string Module, string Case) => CreateLogMsg(Module, Case, ITLogLevel.LEVEL_INFO);

		/// <summary>
		/// The message is created for this channel's name; it reaches the log only through Send,
		/// Dispose or the finalizer.
		/// </summary>
		public ITLogMsg CreateLogMsg(string Module, string Case, ITLogLevel LogLevel)
		{
			return new ITLogMsg(Module, Case, LogLevel, m_Name);
		}

		/// <summary>
		/// Set once in the constructor and read by IsOpen, CurrentLogFile and GetNameAsSzStr.
		/// </summary>
		unsafe StdString* m_pNameAsCxxString;

		/// <summary>
		/// The native side is asked by name on each read, so the value follows the channel's
		/// current state.
		/// </summary>
		public unsafe string CurrentLogFile =>
			new string(NativeMethodsITLogLib2.ITOutputLogChannel_CurrentLogFile(NativeMethodsITLogLib2.StdString_CStr(m_pNameAsCxxString)));

		public string Name => m_Name;

		public unsafe bool IsOpen =>
			NativeMethodsITLogLib2.ITOutputLogChannel_IsOpen(NativeMethodsITLogLib2.StdString_CStr(m_pNameAsCxxString));

		unsafe sbyte* GetNameAsSzStr() => NativeMethodsITLogLib2.StdString_CStr(m_pNameAsCxxString);
	}

	/// <summary>
	/// Gathers the library's static entry points; the private constructor stops instances from
	/// being created.
	/// </summary>
	public class ITLogLib
	{
		private ITLogLib(){}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Initialize(string AppName, string CfgFile, string LicenseKey) =>
			NativeMethodsITLogLib2.ITLogLib_Initialize(AppName, CfgFile, LicenseKey);

		/// <summary>
		/// Returns null when the channel can't be opened; LastErrorCode tells why.
		/// </summary>
		public static ITOutputLogChannel OpenLogChannel(string LogChannelName) =>
			NativeMethodsITLogLib2.ITLogLib_OpenLogChannel(LogChannelName) ? new ITOutputLogChannel(LogChannelName) : null;

		/// <summary>
		/// Closes the channel by name; existing ITOutputLogChannel objects are not tracked here.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool CloseLogChannel(string LogChannelName) =>
			NativeMethodsITLogLib2.ITLogLib_CloseLogChannel(LogChannelName);

		/// <summary>
		/// Returns the channel when ITLogLib is initialized and the channel is open, else null.
		/// </summary>
		public static ITOutputLogChannel get_LogChannel(string LogChannelName)
		{
			// The wrapper and its native name string are built before the check, because IsOpen
			// needs that native name.
			ITOutputLogChannel LogChannel = new ITOutputLogChannel(LogChannelName);
			return LogChannel.IsOpen ? LogChannel : null;
		}

		/// <summary>
		/// Output to a closed channel is thrown away silently; only an uninitialized library
		/// fails.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool QuickLog(string Module, string Case, string Text, ITLogLevel LogLevel, string LogChannelName) =>
			NativeMethodsITLogLib2.ITLogLib_QuickLog(Module, Case, Text, LogLevel, LogChannelName);

		/// <summary>
		/// Opens the file with its associated program, without waiting for it.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool RunApplication(string FileName) =>
			NativeMethodsITLogLib2.ITLogLib_RunApplication(FileName);

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool Deinitialize() => NativeMethodsITLogLib2.ITLogLib_Deinitialize();

		public static bool IsInitialized => NativeMethodsITLogLib2.ITLogLib_IsInitialized();

		public static unsafe string ConfigFile =>
			new string(NativeMethodsITLogLib2.ITLogLib_ConfigFile());

		public static unsafe string LastErrorDescription =>
			new string(NativeMethodsITLogLib2.ITLogLib_LastErrorDescription());

		/// <summary>
		/// Holds the code of the last failure, such as the reason OpenLogChannel returned null.
		/// </summary>
		public static short LastErrorCode =>
			NativeMethodsITLogLib2.ITLogLib_LastErrorCode();
	}

	public partial class ITLogMsg : IDisposable
	{
		/// <summary>
		/// Null when the native allocation returned null; every member passes this pointer to
		/// native code as it is.
		/// </summary>
		unsafe ITLogMsgX* m_pLogMsgCxx;

		/// <summary>
		/// The native object must exist before Create can fill it in.
		/// </summary>
		public ITLogMsg(string Module, string Case, ITLogLevel LogLevel, string LogChannelName)
		{
			InternalCreateCxxObj();
			Create(Module, Case, LogLevel, LogChannelName);
		}
		public ITLogMsg(string Module, string Case, ITLogLevel LogLevel) 
		{
			InternalCreateCxxObj();
			Create(Module, Case, LogLevel);
		}
		public ITLogMsg(string Module, string Case) 
		{
			InternalCreateCxxObj();
			Create(Module, Case);
		}
		/// <summary>
		/// Leaves the message uncreated until a Create overload is called.
		/// </summary>
		public ITLogMsg() 
		{
			InternalCreateCxxObj();
		}

		/// <summary>
		/// A message still pending when the object is collected is sent here, so a forgotten
		/// Send reaches the log at the next garbage collection.
		/// </summary>
		unsafe ~ITLogMsg()
		{
			// Finalization sends only a created message, then runs the native destructor before
			// freeing the memory, the reverse of the ctor after @new in InternalCreateCxxObj.
			if(!IsNullLogMsg)
			{
				Send();
			}
			NativeMethodsITLogLib2.ITLogMsg_dtor(m_pLogMsgCxx);
			NativeMethodsITLogLib2.delete(m_pLogMsgCxx);
		}

		/// <summary>
		/// Starts the message afresh: text and parameters of an earlier message are dropped.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Create(string Module, string Case, ITLogLevel LogLevel, string LogChannelName) =>
			NativeMethodsITLogLib2.ITLogMsg_Create(m_pLogMsgCxx, Module, Case, LogLevel, LogChannelName);
		/// <summary>
		/// The channel defaults to "StdLog".
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Create(string Module, string Case, ITLogLevel LogLevel) => Create(Module, Case, LogLevel, "StdLog");
		/// <summary>
		/// The level defaults to LEVEL_INFO.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Create(string Module, string Case) => Create(Module, Case, ITLogLevel.LEVEL_INFO);

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Add(string Text) => NativeMethodsITLogLib2.ITLogMsg_Add(m_pLogMsgCxx, Text);
		/// <summary>
		/// Formats the number with the current culture, unlike the numeric AddParam overloads,
		/// which use the invariant culture.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Add(int i) => Add(i.ToString());

		/// <summary>
		/// Sends the message; freeing the native object is left to the finalizer.
		/// </summary>
		public virtual unsafe void Dispose() => NativeMethodsITLogLib2.ITLogMsg_Send(m_pLogMsgCxx);

		unsafe private void InternalCreateCxxObj()
		{
			// Allocates the 8 bytes that ITLogMsgX declares.
			ITLogMsgX* pNewUnsafeITLogMsg = (ITLogMsgX*)NativeMethodsITLogLib2.@new(8u);
			// Becomes true only once the constructor call returns; if it throws, the finally block
			// frees the raw memory so it does not leak.
			bool bConstructed = false;
			ITLogMsgX* pObj;
			try
			{
				if(pNewUnsafeITLogMsg != null)
				{
					pObj = NativeMethodsITLogLib2.ITLogMsg_ctor(pNewUnsafeITLogMsg);
				}
				else
				{
					pObj = null;
				}
				bConstructed = true;
			}
			finally
			{
				if(!bConstructed)
				{
					NativeMethodsITLogLib2.delete(pNewUnsafeITLogMsg);
				}
			}
			// The field is set only after construction succeeds, and it stays null when the
			// allocation failed.
			m_pLogMsgCxx = pObj;
		}

		/// <summary>
		/// The parameter always goes with the message. CopyValueToMsgText and CopyNameToMsgText
		/// add its value, its name, or both as Name=Value to the message text as well.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool AddParam(string Name, string Value, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText, [MarshalAs(UnmanagedType.U1)] bool CopyNameToMsgText) =>
			NativeMethodsITLogLib2.ITLogMsg_AddParam(m_pLogMsgCxx, Name, Value, CopyValueToMsgText, CopyNameToMsgText);
		/// <summary>
		/// With the invariant culture, 2.5f always becomes "2.5" and never "2,5", whatever the
		/// thread's culture.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, float f, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText, [MarshalAs(UnmanagedType.U1)] bool CopyNameToMsgText) =>
			AddParam(Name, f.ToString(CultureInfo.InvariantCulture), CopyValueToMsgText, CopyNameToMsgText);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, double d, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText, [MarshalAs(UnmanagedType.U1)] bool CopyNameToMsgText) =>
			AddParam(Name, d.ToString(CultureInfo.InvariantCulture), CopyValueToMsgText, CopyNameToMsgText);
		/// <summary>
		/// For example, 1234 becomes "1234" with no group separators.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, int i, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText, [MarshalAs(UnmanagedType.U1)] bool CopyNameToMsgText) =>
			AddParam(Name, i.ToString(CultureInfo.InvariantCulture), CopyValueToMsgText, CopyNameToMsgText);
		/// <summary>
		/// The sbyte is a native char: its value is the character.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, sbyte c, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText, [MarshalAs(UnmanagedType.U1)] bool CopyNameToMsgText) =>
			AddParam(Name, ((char)(byte)c).ToString(), CopyValueToMsgText, CopyNameToMsgText);

		/// <summary>
		/// The shorter overloads set any omitted flag to false, so with no flags the parameter goes
		/// only with the message and is not added to its text.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, float f, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText) => AddParam(Name, f, CopyValueToMsgText, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, float f) => AddParam(Name, f, false, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, double d, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText) => AddParam(Name, d, CopyValueToMsgText, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, double d) => AddParam(Name, d, false, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, int i, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText) => AddParam(Name, i, CopyValueToMsgText, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, int i) => AddParam(Name, i, false, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, sbyte c, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText) => AddParam(Name, c, CopyValueToMsgText, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, sbyte c) => AddParam(Name, c, false, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, string Value, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText) => AddParam(Name, Value, CopyValueToMsgText, false);
		[return: MarshalAs(UnmanagedType.U1)]
		public bool AddParam(string Name, string Value) => AddParam(Name, Value, false, false);

		/// <summary>
		/// Lets a caller skip building a message that native code reports would not be logged.
		/// </summary>
		public unsafe bool WillBeLogged => NativeMethodsITLogLib2.ITLogMsg_WillBeLogged(m_pLogMsgCxx);

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Cancel() => NativeMethodsITLogLib2.ITLogMsg_Cancel(m_pLogMsgCxx);

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Send() => NativeMethodsITLogLib2.ITLogMsg_Send(m_pLogMsgCxx);

		/// <summary>
		/// Changes the message level through native code, unlike the LogLevel setter, which
		/// replaces it.
		/// </summary>
		public unsafe void AddLogLevel(ITLogLevel Level) => NativeMethodsITLogLib2.ITLogMsg_AddLogLevel(m_pLogMsgCxx, Level);

		public unsafe ITLogLevel LogLevel
		{
			get => NativeMethodsITLogLib2.ITLogMsg_LogLevel(m_pLogMsgCxx);
			set => NativeMethodsITLogLib2.ITLogMsg_SetLogLevel(m_pLogMsgCxx, value);
		}

		/// <summary>
		/// This property and the other string properties below copy the native null-terminated text
		/// into a new managed string on each read.
		/// </summary>
		public unsafe string LogChannelName =>
			new string(NativeMethodsITLogLib2.ITLogMsg_GetLogChannelName(m_pLogMsgCxx));

		public unsafe string Text =>
			new string(NativeMethodsITLogLib2.ITLogMsg_GetText(m_pLogMsgCxx));

		public unsafe string Case =>
			new string(NativeMethodsITLogLib2.ITLogMsg_GetCase(m_pLogMsgCxx));

		public unsafe string Module =>
			new string(NativeMethodsITLogLib2.ITLogMsg_GetModule(m_pLogMsgCxx));

		public unsafe string TimeAsString =>
			new string(NativeMethodsITLogLib2.ITLogMsg_TimeAsString(m_pLogMsgCxx));

		/// <summary>
		/// The finalizer checks this to decide whether a pending message must still be sent.
		/// </summary>
		public unsafe bool IsNullLogMsg =>
			NativeMethodsITLogLib2.ITLogMsg_IsNull(m_pLogMsgCxx);
	}
}
