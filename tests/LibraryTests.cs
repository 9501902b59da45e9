/*
 * Exercises the managed ITLogLib wrapper against the native library: initialization and its error
 * messages, opening and closing channels, quick logging, messages built with Add and AddParam,
 * cancelling, sending from the finalizer, and the trace listener. Each test starts from the base
 * class's deinitialized state with no log files. It reads the results back through Entries, where
 * Skip(1) drops the time column and Skip(4) keeps the text and parameters.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using branoZo.ITLogLib2;
using Xunit;

namespace ITLogLib2.Tests
{
	public class LibraryTests : LogTestBase
	{
		[Fact]
		public void InitializeOpensStdLogAndDeinitializeEndsIt()
		{
			Assert.True(ITLogLib.Initialize("Tests", CfgFile, ""));
			Assert.True(ITLogLib.IsInitialized);
			// The relative CfgFile resolves against the working directory that the base class
			// sets.
			Assert.Equal(Path.GetFullPath("../../LogCfgFile.icf"), ITLogLib.ConfigFile);
			Assert.NotNull(ITLogLib.get_LogChannel("StdLog"));

			// A second Initialize fails and records an error.
			Assert.False(ITLogLib.Initialize("Tests", CfgFile, ""));
			Assert.NotEqual(0, ITLogLib.LastErrorCode);
			Assert.Contains("already initialized", ITLogLib.LastErrorDescription);

			Assert.True(ITLogLib.Deinitialize());
			Assert.Equal("", ITLogLib.ConfigFile);
			Assert.Null(ITLogLib.get_LogChannel("StdLog"));
			Assert.False(ITLogLib.Deinitialize());
			Assert.Contains("not initialized", ITLogLib.LastErrorDescription);

			Assert.False(ITLogLib.Initialize("Tests", "Missing.icf", ""));
			Assert.Contains("Missing.icf", ITLogLib.LastErrorDescription);
			Assert.False(ITLogLib.IsInitialized);
		}

		[Fact]
		public void OpenAndCloseLogChannel()
		{
			// Opening before Initialize returns null rather than throwing.
			Assert.Null(ITLogLib.OpenLogChannel("LogChannel2"));
			ITLogLib.Initialize("Tests", CfgFile, "");

			ITOutputLogChannel LogChannel = ITLogLib.OpenLogChannel("LogChannel2");
			Assert.True(LogChannel.IsOpen);
			Assert.Equal(Path.GetFullPath("LogChannel2.log"), LogChannel.CurrentLogFile);
			// Opening an already open channel still returns a channel.
			Assert.NotNull(ITLogLib.OpenLogChannel("LogChannel2"));

			Assert.Null(ITLogLib.OpenLogChannel("Unknown"));
			Assert.Contains("\"Unknown\" is not in the config file", ITLogLib.LastErrorDescription);

			Assert.True(ITLogLib.CloseLogChannel("LogChannel2"));
			// The object obtained earlier stays usable after the close but reports closed and an
			// empty file name.
			Assert.False(LogChannel.IsOpen);
			Assert.Equal("", LogChannel.CurrentLogFile);
			Assert.Null(ITLogLib.get_LogChannel("LogChannel2"));
			Assert.False(ITLogLib.CloseLogChannel("LogChannel2"));
			Assert.Contains("\"LogChannel2\" is not open", ITLogLib.LastErrorDescription);
		}

		[Fact]
		public void QuickLogWritesEntriesAndDropsThemOnAClosedChannel()
		{
			Assert.False(ITLogLib.QuickLog("M", "C", "not initialized", ITLogLevel.LEVEL_INFO, "StdLog"));
			ITLogLib.Initialize("Tests", CfgFile, "");
			ITOutputLogChannel LogChannel = ITLogLib.OpenLogChannel("LogChannel2");

			Assert.True(ITLogLib.QuickLog("M", "C", "one", ITLogLevel.LEVEL_ERROR | ITLogLevel.LEVEL_WARNING, "LogChannel2"));
			// The channel's own QuickLog defaults to INFO, as the second entry shows.
			Assert.True(LogChannel.QuickLog("M2", "C2", "two"));
			ITLogLib.CloseLogChannel("LogChannel2");
			// After the close, both calls still return true although nothing is written; the count
			// of two below proves the drop.
			Assert.True(ITLogLib.QuickLog("M", "C", "dropped", ITLogLevel.LEVEL_INFO, "LogChannel2"));
			Assert.True(LogChannel.QuickLog("M", "C", "dropped"));

			string[][] Log = Entries("LogChannel2");
			Assert.Equal(2, Log.Length);
			Assert.Equal(new[] { "WARNING|ERROR", "M", "C", "one" }, Log[0].Skip(1));
			Assert.Equal(new[] { "INFO", "M2", "C2", "two" }, Log[1].Skip(1));
			Assert.Empty(Entries("StdLog"));
		}

		[Fact]
		public void CreateLogMsgIsSentWhenItsUsingBlockEnds()
		{
			ITLogLib.Initialize("Tests", CfgFile, "");
			// The message is written only when the using block disposes it, which is why the log
			// is empty inside the block.
			using (ITLogMsg Msg = ITLogLib.get_LogChannel("StdLog").CreateLogMsg("M", "C", ITLogLevel.LEVEL_WARNING))
			{
				Msg.Add(1);
				Msg.Add("x");
				Msg.AddLogLevel(ITLogLevel.LEVEL_ERROR);
				Assert.True(Msg.WillBeLogged);
				Assert.Equal("1x", Msg.Text);
				Assert.Empty(Entries("StdLog"));
			}
			Assert.Equal(new[] { "WARNING|ERROR", "M", "C", "1x" }, Entries("StdLog").Single().Skip(1));
		}

		[Fact]
		public void AddParamAddsNameAndValueToTheTextAsFlagged()
		{
			ITLogLib.Initialize("Tests", CfgFile, "");
			ITLogMsg Msg = new ITLogMsg("M", "C");
			// The first flag copies the value and the second the name into the text. Traced in
			// order: nothing, "vN", "c", "VN=d", then 7, 2.5, 0.25 and z give "vNcVN=d72.50.25z".
			// Every parameter also appears as its own name=value column.
			Msg.AddParam("vn", "a", false, false);
			Msg.AddParam("vN", "b", false, true);
			Msg.AddParam("Vn", "c", true, false);
			Msg.AddParam("VN", "d", true, true);
			Msg.AddParam("i", 7, true);
			Msg.AddParam("d", 2.5, true);
			Msg.AddParam("f", 0.25f, true);
			// The sbyte is logged as the character z, not as 122.
			Msg.AddParam("c", (sbyte)'z', true);
			Assert.True(Msg.Send());

			Assert.Equal(new[] { "vNcVN=d72.50.25z", "vn=a", "vN=b", "Vn=c", "VN=d", "i=7", "d=2.5", "f=0.25", "c=z" },
				Entries("StdLog").Single().Skip(4));
		}

		[Fact]
		public void CancelledOrUncreatedMessageRefusesToBeSent()
		{
			ITLogLib.Initialize("Tests", CfgFile, "");
			// The parameterless constructor yields a null message that refuses AddParam until
			// Create is called.
			ITLogMsg Msg = new ITLogMsg();
			Assert.True(Msg.IsNullLogMsg);
			Assert.False(Msg.AddParam("Name", "Value"));

			Msg.Create("M", "C");
			Msg.Add("cancelled");
			Assert.True(Msg.Cancel());
			Assert.True(Msg.IsNullLogMsg);
			Assert.False(Msg.WillBeLogged);
			Assert.False(Msg.Send());
			Assert.Contains("empty", ITLogLib.LastErrorDescription);
			Assert.Empty(Entries("StdLog"));
		}

		[Fact]
		public void MessageNeverSentIsSentWhenCollected()
		{
			ITLogLib.Initialize("Tests", CfgFile, "");
			CreateAndForget();
			Assert.Empty(Entries("StdLog"));
			// Collect can reclaim the message only because no reference to it survives in this
			// frame.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Assert.Equal("forgotten", Entries("StdLog").Single()[4]);
		}

		/// <summary>
		/// NoInlining keeps the message inside its own frame, so an inlined local cannot keep it
		/// reachable during GC.Collect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static void CreateAndForget() => new ITLogMsg("M", "C").Add("forgotten");

		[Fact]
		public void TraceListenerLogsWhatTraceWrites()
		{
			ITLogLib.Initialize("Tests", CfgFile, "");
			ITLogTraceListener Listener = new ITLogTraceListener { Name = "Listener" };
			Trace.Listeners.Add(Listener);
			try
			{
				Trace.Write("a");
				Trace.WriteLine("b");
				Listener.IndentLevel = 1;
				// The raised indent applies to this write, which has no line end and so stays
				// pending.
				Trace.Write("pending");
			}
			finally
			{
				Trace.Listeners.Remove(Listener);
			}
			// Only the line ended by WriteLine is written; "a" and "b" join into one entry.
			Assert.Single(Entries("StdLog"));

			// Close writes the pending text and leaves the library deinitialized, as the next
			// assert checks.
			Listener.Close();
			Assert.False(ITLogLib.IsInitialized);
			string[][] Log = Entries("StdLog");
			Assert.Equal(new[] { "INFO", "Listener", "Trace", "ab" }, Log[0].Skip(1));
			// One level of indent gives IndentSize spaces before the text.
			Assert.Equal(new string(' ', Listener.IndentSize) + "pending", Log[1][4]);
		}
	}
}
