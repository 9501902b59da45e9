/*
 * Drives MainForm through its private click handlers, invoked by reflection, and checks the status
 * text boxes and the channel log files. Each test builds its own form, and Dispose releases it
 * before the base class collects garbage and deinitializes the library. Click passes the form both
 * as the instance and as the sender, and Get reads a private control field. Most tests initialize
 * the library first and pick LogChannel2 by setting the combo box index; the exit tests also show
 * the form, whose closing they check.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using branoZo.ITLogLib2;
using LoggingDemoCSharp;
using Xunit;

namespace ITLogLib2.Tests
{
	/// <summary>
	/// MainForm's jobs through its own handlers, on paths that show no message box.
	/// </summary>
	public class DemoTests : LogTestBase
	{
		/// <summary>
		/// Also used for Control.ProcessKeyMessage, which is non-public too.
		/// </summary>
		const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
		readonly MainForm Form;

		public DemoTests()
		{
			Form = new MainForm();
		}

		public override void Dispose()
		{
			// The form goes first, so its teardown happens before the base collects garbage and
			// deinitializes.
			Form.Dispose();
			base.Dispose();
		}

		/// <summary>
		/// A misspelt handler name makes GetMethod return null, which surfaces as a
		/// NullReferenceException.
		/// </summary>
		void Click(string Handler, MainForm Target = null) => typeof(MainForm).GetMethod(Handler, Private).Invoke(Target ?? Form, new object[] { Target ?? Form, EventArgs.Empty });

		/// <summary>
		/// A wrong T throws InvalidCastException at the cast.
		/// </summary>
		T Get<T>(string Field) => (T)typeof(MainForm).GetField(Field, Private).GetValue(Form);

		string InitStatus => Get<TextBox>("textboxInitStatus").Text;

		string LogChannelStatus => Get<TextBox>("textboxCurLogchannelStatus").Text;

		[Fact]
		public void InitAndDeinit()
		{
			Click("btnInitITLogLib_Click");
			Assert.Equal("initialized", InitStatus);
			Assert.Equal("open", LogChannelStatus);

			Click("btnDeinitITLogLib_Click");
			Assert.Equal("not initialized", InitStatus);
			Assert.Equal("closed", LogChannelStatus);
		}

		[Fact]
		public void SelectOpenAndCloseLogChannel2()
		{
			Click("btnInitITLogLib_Click");
			// Index 1 is LogChannel2 in these tests; it stays closed until opened.
			Get<ComboBox>("comboboxSelectCurLogchannel").SelectedIndex = 1;
			Assert.Equal("closed", LogChannelStatus);
			Click("buttonOpenCurLogChannel_Click");
			Assert.Equal("open", LogChannelStatus);
			Click("buttonCloseCurLogChannel_Click");
			Assert.Equal("closed", LogChannelStatus);
		}

		[Theory]
		[InlineData("btnLogUsingITLogLibQuickLog_Click")]
		[InlineData("btnLogUsingITOutputLogChannelQuickLog_Click")]
		[InlineData("btnLogUsingITOutputLogChannelCreateLogMsg_Click")]
		[InlineData("btnLogUsingITLogMsgDirectlyWithParamCtor_Click")]
		[InlineData("btnLogWithParams_Click")]
		public void LogButtonWritesTenMessagesToTheSelectedChannel(string Handler)
		{
			Click("btnInitITLogLib_Click");
			Get<ComboBox>("comboboxSelectCurLogchannel").SelectedIndex = 1;
			Click("buttonOpenCurLogChannel_Click");
			Click(Handler);

			// Column 4 is the text; cutting it at the first carriage return ignores any further
			// lines, so each of the ten entries must start with 0 to 9 in order.
			Assert.Equal(Enumerable.Range(0, 10).Select(i => i.ToString()), Entries("LogChannel2").Select(Entry => Entry[4].Split('\r')[0]));
			Assert.Empty(Entries("StdLog"));
		}

		[Fact]
		public void ForgottenSendReachesTheLogThroughCollectGarbage()
		{
			Click("btnInitITLogLib_Click");
			// With the box checked, the handler leaves its messages unsent, so nothing reaches
			// StdLog until their finalizers run.
			Get<CheckBox>("chkboxForgetToCallSend").Checked = true;
			Click("btnLogUsingITOutputLogChannelCreateLogMsg_Click");
			Assert.Empty(Entries("StdLog"));

			Click("btnCollectGarbage_Click");
			// The test waits for finalizers itself, so the count does not depend on whether the
			// handler does.
			GC.WaitForPendingFinalizers();
			Assert.Equal(10, Entries("StdLog").Length);
		}

		[Fact]
		public void ViewAndEditHandTheFilesToXdgOpen()
		{
			string FakeBin = Directory.CreateDirectory("fake-bin").FullName;
			string Opened = Path.GetFullPath("opened.txt");
			File.Delete(Opened);
			// A shell script placed first on PATH appends every path it is asked to open to the
			// file, one per line, so the test sees what the handlers launch.
			File.WriteAllText(Path.Combine(FakeBin, "xdg-open"), "#!/bin/sh\necho \"$1\" >> " + Opened + "\n");
			System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(FakeBin, "xdg-open")).WaitForExit();
			Environment.SetEnvironmentVariable("PATH", FakeBin + ":" + Environment.GetEnvironmentVariable("PATH"));
			Click("btnInitITLogLib_Click");

			Click("btnShowLogfileInITLogBook_Click");
			// The launch may be asynchronous, so the test polls for each new line.
			WaitForLines(Opened, 1);
			Click("btnEditCfgFile_Click");
			WaitForLines(Opened, 2);
			// CfgFile is written with backslashes; converting them lets GetFullPath resolve the
			// ../../ path on Unix.
			Assert.Equal(new[] { Path.GetFullPath("StdLog.log"), Path.GetFullPath(CfgFile.Replace('\\', '/')) }, File.ReadAllLines(Opened));
		}

		static void WaitForLines(string FileName, int Count)
		{
			// Gives up silently after 100 tries of 50 ms (about five seconds); the following
			// assert then reports the missing lines.
			for (int i = 0; i < 100 && (!File.Exists(FileName) || File.ReadAllLines(FileName).Length < Count); i++)
			{
				Thread.Sleep(50);
			}
		}

		[Theory]
		[InlineData(0)]
		[InlineData(1)]
		public void TestWriteoutAndExitLogsAllThenEnds(int Mode)
		{
			Form.Show();
			Click("btnInitITLogLib_Click");
			// Both modes must end the same way: 101 entries ending with the farewell message, the
			// library deinitialized and the form disposed.
			Get<ComboBox>("comboboxWriteoutAndExitTestMode").SelectedIndex = Mode;
			Click("btnTestWriteoutAndExit_Click");

			string[][] Log = Entries("StdLog");
			Assert.Equal(101, Log.Length);
			Assert.Equal("Last message before deinitialization and exit.", Log[100][4]);
			Assert.False(ITLogLib.IsInitialized);
			Assert.True(Form.IsDisposed);
		}

		void LogTenPendingMessages()
		{
			// Shared setup for the exit tests: ten created but unsent messages that the exit paths
			// must flush.
			Form.Show();
			Click("btnInitITLogLib_Click");
			Get<CheckBox>("chkboxForgetToCallSend").Checked = true;
			Click("btnLogUsingITLogMsgDirectlyWithParamCtor_Click");
			Assert.Empty(Entries("StdLog"));
		}

		void AssertFlushedThenEnded()
		{
			Assert.Equal(10, Entries("StdLog").Length);
			Assert.False(ITLogLib.IsInitialized);
			Assert.True(Form.IsDisposed);
		}

		[Fact]
		public void FileExitFlushesPendingMessagesAndEnds()
		{
			LogTenPendingMessages();
			Click("mnuFileExit_Click");
			AssertFlushedThenEnded();
		}

		[Fact]
		public void EscOnAFocusedButtonFlushesPendingMessagesAndEnds()
		{
			LogTenPendingMessages();
			Button FocusedButton = Get<Button>("btnCollectGarbage");
			FocusedButton.Focus();
			// The key as it reaches the focused button; only KeyPreview passes it on to the form.
			object[] Args = { Message.Create(FocusedButton.Handle, 0x0101 /* WM_KEYUP */, (IntPtr)Keys.Escape, IntPtr.Zero) };
			// Sends the key-up to the button the way a real key press arrives, so Escape reaches
			// the form only through its own key handling.
			typeof(Control).GetMethod("ProcessKeyMessage", Private).Invoke(FocusedButton, Args);
			AssertFlushedThenEnded();
		}

		[Fact]
		public void HelpAboutShowsTheAboutDialogUntilOK()
		{
			AboutForm About = null;
			Exception Error = null;
			// A thread of its own: Mono leaves the quit that Application.Exit posts in an earlier
			// test in the queue of the first UI thread, where it would end the dialog at once.
			Thread UiThread = new Thread(() =>
			{
				try
				{
					using (MainForm Owner = new MainForm())
					{
						Owner.Show();
						// The timer ticks inside the dialog's modal loop; Single throws if no
						// AboutForm or more than one is open, and the exception ends up in Error.
						System.Windows.Forms.Timer Timer = new System.Windows.Forms.Timer { Interval = 100 };
						Timer.Tick += (Sender, e) =>
						{
							Timer.Stop();
							About = Application.OpenForms.OfType<AboutForm>().Single();
							((Button)About.AcceptButton).PerformClick();
						};
						Timer.Start();
						// Returns only after the dialog closes, which happens through the timer's
						// click.
						Click("mnuHelpAbout_Click", Owner);
					}
				}
				catch (Exception e)
				{
					Error = e;
				}
			});
			// WinForms needs a single-threaded apartment on its UI thread.
			UiThread.SetApartmentState(ApartmentState.STA);
			UiThread.Start();
			UiThread.Join();

			Assert.Null(Error);
			Assert.Equal("About", About.Text);
			// Clicking OK ends the modal dialog, so it is no longer visible.
			Assert.False(About.Visible);
		}
	}
}
