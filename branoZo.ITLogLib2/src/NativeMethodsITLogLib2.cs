/*
 * Declares the P/Invoke entry points into the native ITLogLib library. These cover library
 * start-up and shut-down with error queries, channel opening, closing and quick logging, a native
 * string and stream type, raw allocation, and a log message object driven through its address.
 * String arguments use the default ANSI marshalling. String results come back as sbyte* C strings
 * rather than marshalled strings, so callers convert them themselves. The message functions take
 * the object's address, so its memory is supplied by the caller, for instance from @new, and
 * released separately from ITLogMsg_dtor.
 */
using System.Runtime.InteropServices;

namespace branoZo.ITLogLib2
{
	/// <summary>
	/// The native ITLogLib calls. bool results and arguments marshal as U1, the native C++ bool.
	/// </summary>
	internal static class NativeMethodsITLogLib2
	{
		/// <summary>
		/// Given without a file extension, so the runtime's library probing supplies the platform's
		/// own prefix and suffix.
		/// </summary>
		const string ITLogLibDll = "ITLogLib";

		/// <summary>
		/// Both operate on CCStrStream objects in place through raw pointers, so the managed side
		/// never owns a copy of the stream.
		/// </summary>
		[DllImport(ITLogLibDll)]
		public static extern unsafe void CCStrStream_AssignOperator(CCStrStream* pThis, CCStrStream* pOther);
		[DllImport(ITLogLibDll)]
		public static extern unsafe void CCStrStream_Destructor(CCStrStream* pThis);

		/// <summary>
		/// The @ escapes the C# keyword, and EntryPoint maps this and delete to the library's own
		/// allocation exports; Size is a byte count.
		/// </summary>
		[DllImport(ITLogLibDll, EntryPoint="ITLogLib_new")]
		public static extern unsafe void* @new(uint Size);
		[DllImport(ITLogLibDll, EntryPoint="ITLogLib_delete")]
		public static extern unsafe void delete(void* p);

		/// <summary>
		/// Returns a pointer to a native string object; StdString_CStr gives its character buffer
		/// as a C string.
		/// </summary>
		[DllImport(ITLogLibDll)]
		public static extern unsafe StdString* StdString_FromSzStr(string Text);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* StdString_CStr(StdString* pThis);

		/// <summary>
		/// The tests pass an empty LicenseKey.
		/// </summary>
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_Initialize(string AppName, string CfgFile, string LicenseKey);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_Deinitialize();
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_IsInitialized();
		/// <summary>
		/// Raw C strings that the caller reads itself, for example with new string(sbyte*).
		/// </summary>
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogLib_ConfigFile();
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogLib_LastErrorDescription();
		/// <summary>
		/// A 16-bit code; the tests expect it to be nonzero after a failed Initialize.
		/// </summary>
		[DllImport(ITLogLibDll)]
		public static extern short ITLogLib_LastErrorCode();
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_OpenLogChannel(string Name);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_CloseLogChannel(string Name);
		/// <summary>
		/// Two overloads of one export: this one marshals the channel name from a managed string,
		/// the next passes an existing C string pointer through untouched.
		/// </summary>
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_QuickLog(string Module, string Case, string Text, ITLogLevel LogLevel, string ChannelName);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogLib_QuickLog(string Module, string Case, string Text, ITLogLevel LogLevel, sbyte* ChannelName);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern bool ITLogLib_RunApplication(string FileName);

		/// <summary>
		/// These channel queries take the name as a raw C string pointer, unlike OpenLogChannel and
		/// CloseLogChannel.
		/// </summary>
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITOutputLogChannel_IsOpen(sbyte* Name);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITOutputLogChannel_CurrentLogFile(sbyte* Name);

		/// <summary>
		/// Constructs a message at caller-provided memory and returns the pointer; it must run
		/// before any other ITLogMsg call on that address.
		/// </summary>
		[DllImport(ITLogLibDll)]
		public static extern unsafe ITLogMsgX* ITLogMsg_ctor(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		public static extern unsafe void ITLogMsg_dtor(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_Create(ITLogMsgX* pThis, string Module, string Case, ITLogLevel LogLevel, string ChannelName);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_Add(ITLogMsgX* pThis, string Text);
		/// <summary>
		/// The two trailing flags also need U1, because bool parameters otherwise marshal as a
		/// 4-byte Win32 BOOL.
		/// </summary>
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_AddParam(ITLogMsgX* pThis, string Name, string Value, [MarshalAs(UnmanagedType.U1)] bool CopyValueToMsgText, [MarshalAs(UnmanagedType.U1)] bool CopyNameToMsgText);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_Send(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_Cancel(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_WillBeLogged(ITLogMsgX* pThis);
		/// <summary>
		/// ITLogLevel values are flags that combine, as in LEVEL_ERROR | LEVEL_WARNING in the
		/// tests.
		/// </summary>
		[DllImport(ITLogLibDll)]
		public static extern unsafe void ITLogMsg_AddLogLevel(ITLogMsgX* pThis, ITLogLevel LogLevel);
		[DllImport(ITLogLibDll)]
		public static extern unsafe ITLogLevel ITLogMsg_LogLevel(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		public static extern unsafe void ITLogMsg_SetLogLevel(ITLogMsgX* pThis, ITLogLevel LogLevel);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogMsg_GetLogChannelName(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogMsg_GetText(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogMsg_GetCase(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogMsg_GetModule(ITLogMsgX* pThis);
		[DllImport(ITLogLibDll)]
		public static extern unsafe sbyte* ITLogMsg_TimeAsString(ITLogMsgX* pThis);
		/// <summary>
		/// The tests expect true both before Create and after Cancel.
		/// </summary>
		[DllImport(ITLogLibDll)]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool ITLogMsg_IsNull(ITLogMsgX* pThis);
	}
}
