/*
 * A Windows Forms demo that drives the ITLogLib logging library from buttons: initializing and
 * deinitializing it, opening and closing a selected logchannel, and writing test messages to that
 * channel in several ways. Almost every logging handler first passes through
 * CheckSelectedChannelIsReadyWithMsgBoxIfNot, which checks the library's static state. The
 * handlers then call ITLogLib, an ITOutputLogChannel or ITLogMsg objects directly. ITLogMsg
 * objects that are not sent explicitly are handed over only when they are finalized. So
 * TransferPendingLogMsgsToITLogLib forces a collection before any step that deinitializes the
 * library or closes a channel. After each state change, the status boxes are refreshed from the
 * library.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using branoZo.ITLogLib2;

namespace LoggingDemoCSharp
{
	public class MainForm : System.Windows.Forms.Form
	{
		private const string  LogAppName = "LoggingDemoCSharp";
		/// <summary>
		/// A relative path, so it is resolved against the process's current directory at the time
		/// Initialize is called.
		/// </summary>
		private const string  LogCfgFile = @"..\..\LogCfgFile.icf";
		private const string  LogLicenseKey = "";
		private const string TestModule = "LoggingDemo";
		private const string TestCase = "Test";
        /// <summary>
        /// The extra pause, in milliseconds, that TransferPendingLogMsgsToITLogLib takes after
        /// finalizers have run, blocking the UI thread for that long.
        /// </summary>
        private const int WAIT_PERIOD_FOR_LOGMSG_FINALIZATION_IN_MS = 500;
		/// <summary>
		/// Used in btnLogWithParams_Click to put each parameter of a message on its own line.
		/// </summary>
		private const string CrLf = "\r\n";

        #region Windows Form Designer generated code
		internal System.Windows.Forms.GroupBox GroupBox8;
		internal System.Windows.Forms.ComboBox comboboxSelectCurLogchannel;
		internal System.Windows.Forms.MenuItem mnuHelpAbout;
		internal System.Windows.Forms.MenuItem mnuFileExit;
		internal System.Windows.Forms.GroupBox GroupBox5;
		internal System.Windows.Forms.Button btnShowLogfileInITLogBook;
		internal System.Windows.Forms.Button btnShowNameOfCurrentLogfile;
		internal System.Windows.Forms.Label Label3;
		internal System.Windows.Forms.GroupBox GroupBox2;
		internal System.Windows.Forms.GroupBox GroupBox9;
		internal System.Windows.Forms.CheckBox chkboxForgetToCallSend;
		internal System.Windows.Forms.Button btnCollectGarbage;
		internal System.Windows.Forms.GroupBox GroupBox4;
		internal System.Windows.Forms.Button btnLogWithParams;
		internal System.Windows.Forms.Label Label2;
		internal System.Windows.Forms.GroupBox GroupBox3;
		internal System.Windows.Forms.Label Label9;
		internal System.Windows.Forms.Label Label8;
		internal System.Windows.Forms.Label Label7;
		internal System.Windows.Forms.Button btnLogUsingITLogMsgDirectlyWithParamCtor;
		internal System.Windows.Forms.Button btnLogUsingITOutputLogChannelCreateLogMsg;
		internal System.Windows.Forms.Button btnLogUsingITOutputLogChannelQuickLog;
		internal System.Windows.Forms.Label Label1;
		internal System.Windows.Forms.Button btnLogUsingITLogLibQuickLog;
		internal System.Windows.Forms.MenuItem mnuFile;
		internal System.Windows.Forms.GroupBox GroupBox10;
		internal System.Windows.Forms.Button buttonCloseCurLogChannel;
		internal System.Windows.Forms.TextBox textboxCurLogchannelStatus;
		internal System.Windows.Forms.Label Label6;
		internal System.Windows.Forms.Button buttonOpenCurLogChannel;
		internal System.Windows.Forms.MenuItem mnuHelp;
		internal System.Windows.Forms.GroupBox GroupBox7;
		internal System.Windows.Forms.Button btnEditCfgFile;
		internal System.Windows.Forms.Button btnShowNameOfCfgFile;
		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.Label Label5;
		internal System.Windows.Forms.TextBox textboxInitStatus;
		internal System.Windows.Forms.Label Label4;
		internal System.Windows.Forms.Button btnDeinitITLogLib;
		internal System.Windows.Forms.Button btnInitITLogLib;
		internal System.Windows.Forms.MainMenu MainMenu1;
		internal System.Windows.Forms.GroupBox GroupBox6;
		internal System.Windows.Forms.ComboBox comboboxWriteoutAndExitTestMode;
		internal System.Windows.Forms.Button btnTestWriteoutAndExit;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The library may already be in any state, so the status boxes are filled from it
            // rather than trusting the designer's default text.
            UpdateInitStatus();
            // This must come after InitializeComponent, which wires the handler. Selecting index 0
            // ("StdLog") fires SelectedIndexChanged, which refreshes the channel status box.
            comboboxSelectCurLogchannel.SelectedIndex = 0;
            // Index 0 is "Use QuickLog". btnTestWriteoutAndExit_Click tests for index 1 to choose
            // ITLogMsg.
            comboboxWriteoutAndExitTestMode.SelectedIndex = 0;
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Blocks until the main form closes.
			Application.Run(new MainForm());
		}

		/// <summary>
		/// Builds every control and attaches each click handler. It also sets KeyPreview so the
		/// form sees key presses even while a child control has focus.
		/// </summary>
		private void InitializeComponent()
		{
			this.GroupBox8 = new System.Windows.Forms.GroupBox();
			this.comboboxSelectCurLogchannel = new System.Windows.Forms.ComboBox();
			this.mnuHelpAbout = new System.Windows.Forms.MenuItem();
			this.mnuFileExit = new System.Windows.Forms.MenuItem();
			this.GroupBox5 = new System.Windows.Forms.GroupBox();
			this.btnShowLogfileInITLogBook = new System.Windows.Forms.Button();
			this.btnShowNameOfCurrentLogfile = new System.Windows.Forms.Button();
			this.Label3 = new System.Windows.Forms.Label();
			this.GroupBox2 = new System.Windows.Forms.GroupBox();
			this.GroupBox9 = new System.Windows.Forms.GroupBox();
			this.chkboxForgetToCallSend = new System.Windows.Forms.CheckBox();
			this.btnCollectGarbage = new System.Windows.Forms.Button();
			this.GroupBox4 = new System.Windows.Forms.GroupBox();
			this.btnLogWithParams = new System.Windows.Forms.Button();
			this.Label2 = new System.Windows.Forms.Label();
			this.GroupBox3 = new System.Windows.Forms.GroupBox();
			this.Label9 = new System.Windows.Forms.Label();
			this.Label8 = new System.Windows.Forms.Label();
			this.Label7 = new System.Windows.Forms.Label();
			this.btnLogUsingITLogMsgDirectlyWithParamCtor = new System.Windows.Forms.Button();
			this.btnLogUsingITOutputLogChannelCreateLogMsg = new System.Windows.Forms.Button();
			this.btnLogUsingITOutputLogChannelQuickLog = new System.Windows.Forms.Button();
			this.Label1 = new System.Windows.Forms.Label();
			this.btnLogUsingITLogLibQuickLog = new System.Windows.Forms.Button();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.GroupBox10 = new System.Windows.Forms.GroupBox();
			this.buttonCloseCurLogChannel = new System.Windows.Forms.Button();
			this.textboxCurLogchannelStatus = new System.Windows.Forms.TextBox();
			this.Label6 = new System.Windows.Forms.Label();
			this.buttonOpenCurLogChannel = new System.Windows.Forms.Button();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.GroupBox7 = new System.Windows.Forms.GroupBox();
			this.btnEditCfgFile = new System.Windows.Forms.Button();
			this.btnShowNameOfCfgFile = new System.Windows.Forms.Button();
			this.GroupBox1 = new System.Windows.Forms.GroupBox();
			this.Label5 = new System.Windows.Forms.Label();
			this.textboxInitStatus = new System.Windows.Forms.TextBox();
			this.Label4 = new System.Windows.Forms.Label();
			this.btnDeinitITLogLib = new System.Windows.Forms.Button();
			this.btnInitITLogLib = new System.Windows.Forms.Button();
			this.MainMenu1 = new System.Windows.Forms.MainMenu();
			this.GroupBox6 = new System.Windows.Forms.GroupBox();
			this.comboboxWriteoutAndExitTestMode = new System.Windows.Forms.ComboBox();
			this.btnTestWriteoutAndExit = new System.Windows.Forms.Button();
			this.GroupBox8.SuspendLayout();
			this.GroupBox5.SuspendLayout();
			this.GroupBox2.SuspendLayout();
			this.GroupBox9.SuspendLayout();
			this.GroupBox4.SuspendLayout();
			this.GroupBox3.SuspendLayout();
			this.GroupBox10.SuspendLayout();
			this.GroupBox7.SuspendLayout();
			this.GroupBox1.SuspendLayout();
			this.GroupBox6.SuspendLayout();
			this.SuspendLayout();
			// 
			// GroupBox8
			// 
			this.GroupBox8.Controls.AddRange(new System.Windows.Forms.Control[] {                                                                             this.comboboxSelectCurLogchannel});
			this.GroupBox8.Location = new System.Drawing.Point(0, 80);
			this.GroupBox8.Name = "GroupBox8";
			this.GroupBox8.Size = new System.Drawing.Size(200, 44);
			this.GroupBox8.TabIndex = 8;
			this.GroupBox8.TabStop = false;
			this.GroupBox8.Text = "Select current logchannel (of demo)";
			// 
			// comboboxSelectCurLogchannel
			// 
			this.comboboxSelectCurLogchannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboboxSelectCurLogchannel.Items.AddRange(new object[] {                                                                             "StdLog",                                                                             "LogChannel2"});
			this.comboboxSelectCurLogchannel.Location = new System.Drawing.Point(8, 16);
			this.comboboxSelectCurLogchannel.Name = "comboboxSelectCurLogchannel";
			this.comboboxSelectCurLogchannel.Size = new System.Drawing.Size(184, 21);
			this.comboboxSelectCurLogchannel.TabIndex = 0;
			this.comboboxSelectCurLogchannel.SelectedIndexChanged += new System.EventHandler(this.comboboxSelectCurLogchannel_SelectedIndexChanged);
			// 
			// mnuHelpAbout
			// 
			this.mnuHelpAbout.Index = 0;
			this.mnuHelpAbout.Text = "&About";
			this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
			// 
			// mnuFileExit
			// 
			this.mnuFileExit.Index = 0;
			this.mnuFileExit.Text = "E&xit";
			this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
			// 
			// GroupBox5
			// 
			this.GroupBox5.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnShowLogfileInITLogBook, this.btnShowNameOfCurrentLogfile, this.Label3});
			this.GroupBox5.Location = new System.Drawing.Point(0, 456);
			this.GroupBox5.Name = "GroupBox5";
			this.GroupBox5.Size = new System.Drawing.Size(576, 88);
			this.GroupBox5.TabIndex = 11;
			this.GroupBox5.TabStop = false;
			this.GroupBox5.Text = "Current logfile of currently selected logchannel";
			// 
			// btnShowLogfileInITLogBook
			// 
			this.btnShowLogfileInITLogBook.Location = new System.Drawing.Point(192, 48);
			this.btnShowLogfileInITLogBook.Name = "btnShowLogfileInITLogBook";
			this.btnShowLogfileInITLogBook.Size = new System.Drawing.Size(160, 32);
			this.btnShowLogfileInITLogBook.TabIndex = 3;
			this.btnShowLogfileInITLogBook.Text = "&View";
			this.btnShowLogfileInITLogBook.Click += new System.EventHandler(this.btnShowLogfileInITLogBook_Click);
			// 
			// btnShowNameOfCurrentLogfile
			// 
			this.btnShowNameOfCurrentLogfile.Location = new System.Drawing.Point(8, 48);
			this.btnShowNameOfCurrentLogfile.Name = "btnShowNameOfCurrentLogfile";
			this.btnShowNameOfCurrentLogfile.Size = new System.Drawing.Size(160, 32);
			this.btnShowNameOfCurrentLogfile.TabIndex = 1;
			this.btnShowNameOfCurrentLogfile.Text = "Show &name";
			this.btnShowNameOfCurrentLogfile.Click += new System.EventHandler(this.btnShowNameOfCurrentLogfile_Click);
			// 
			// Label3
			// 
			this.Label3.Location = new System.Drawing.Point(8, 16);
			this.Label3.Name = "Label3";
			this.Label3.Size = new System.Drawing.Size(560, 32);
			this.Label3.TabIndex = 0;
			this.Label3.Text = "Open the logfile in ITLogBook and play further producing some logmessages. You wi" +
				"ll see them almost immediately in ITLogBook.";
			// 
			// GroupBox2
			// 
			this.GroupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {this.GroupBox9, this.GroupBox4,								 this.GroupBox3});
			this.GroupBox2.Location = new System.Drawing.Point(0, 128);
			this.GroupBox2.Name = "GroupBox2";
			this.GroupBox2.Size = new System.Drawing.Size(576, 320);
			this.GroupBox2.TabIndex = 10;
			this.GroupBox2.TabStop = false;
			this.GroupBox2.Text = "Generating output to the current logchannel";
			// 
			// GroupBox9
			// 
			this.GroupBox9.Controls.AddRange(new System.Windows.Forms.Control[] {                                                                             this.chkboxForgetToCallSend, this.btnCollectGarbage});
			this.GroupBox9.Location = new System.Drawing.Point(320, 136);
			this.GroupBox9.Name = "GroupBox9";
			this.GroupBox9.Size = new System.Drawing.Size(248, 180);
			this.GroupBox9.TabIndex = 2;
			this.GroupBox9.TabStop = false;
			this.GroupBox9.Text = ".NET specific tests";
			// 
			// chkboxForgetToCallSend
			// 
			this.chkboxForgetToCallSend.Location = new System.Drawing.Point(8, 16);
			this.chkboxForgetToCallSend.Name = "chkboxForgetToCallSend";
			this.chkboxForgetToCallSend.Size = new System.Drawing.Size(224, 56);
			this.chkboxForgetToCallSend.TabIndex = 0;
			this.chkboxForgetToCallSend.Text = "In the test cases using ITLogMsg objects, deliberately forget to call ITLogMsg.Se" +
				"nd(). Note that this will NOT send the logmessages in time!";
			// 
			// btnCollectGarbage
			// 
			this.btnCollectGarbage.Location = new System.Drawing.Point(8, 80);
			this.btnCollectGarbage.Name = "btnCollectGarbage";
			this.btnCollectGarbage.Size = new System.Drawing.Size(208, 48);
			this.btnCollectGarbage.TabIndex = 1;
			this.btnCollectGarbage.Text = "Collect &Garbage (in .NET runtime) (This will send pending logmessages to ITLogLi" +
				"b.)";
			this.btnCollectGarbage.Click += new System.EventHandler(this.btnCollectGarbage_Click);
			// 
			// GroupBox4
			// 
			this.GroupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {									 this.btnLogWithParams, this.Label2});
			this.GroupBox4.Location = new System.Drawing.Point(320, 16);
			this.GroupBox4.Name = "GroupBox4";
			this.GroupBox4.Size = new System.Drawing.Size(248, 120);
			this.GroupBox4.TabIndex = 1;
			this.GroupBox4.TabStop = false;
			this.GroupBox4.Text = "Output of some logmessages with parameters";
			// 
			// btnLogWithParams
			// 
			this.btnLogWithParams.Location = new System.Drawing.Point(8, 88);
			this.btnLogWithParams.Name = "btnLogWithParams";
			this.btnLogWithParams.Size = new System.Drawing.Size(232, 23);
			this.btnLogWithParams.TabIndex = 1;
			this.btnLogWithParams.Text = "Log with &params";
			this.btnLogWithParams.Click += new System.EventHandler(this.btnLogWithParams_Click);
			// 
			// Label2
			// 
			this.Label2.Location = new System.Drawing.Point(8, 16);
			this.Label2.Name = "Label2";
			this.Label2.Size = new System.Drawing.Size(230, 72);
			this.Label2.TabIndex = 0;
			this.Label2.Text = "To create a logmessage with parameters you need a real ITLogMsg object. Here we c" +
				"reate it with New. The other variant to create it using the logchannel was show" +
				"n in the previous topic.";
			// 
			// GroupBox3
			// 
			this.GroupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {									 this.Label9, this.Label8, this.Label7,									 this.btnLogUsingITLogMsgDirectlyWithParamCtor,									 this.btnLogUsingITOutputLogChannelCreateLogMsg,									 this.btnLogUsingITOutputLogChannelQuickLog,									 this.Label1, this.btnLogUsingITLogLibQuickLog});
			this.GroupBox3.Location = new System.Drawing.Point(8, 16);
			this.GroupBox3.Name = "GroupBox3";
			this.GroupBox3.Size = new System.Drawing.Size(304, 300);
			this.GroupBox3.TabIndex = 0;
			this.GroupBox3.TabStop = false;
			this.GroupBox3.Text = "Output of some logmessages";
			// 
			// Label9
			// 
			this.Label9.Location = new System.Drawing.Point(8, 88);
			this.Label9.Name = "Label9";
			this.Label9.Size = new System.Drawing.Size(288, 16);
			this.Label9.TabIndex = 1;
			this.Label9.Text = "Log using class \"ITLogLib\" (has only \"Shared\" methods):";
			// 
			// Label8
			// 
			this.Label8.Location = new System.Drawing.Point(8, 144);
			this.Label8.Name = "Label8";
			this.Label8.Size = new System.Drawing.Size(272, 16);
			this.Label8.TabIndex = 3;
			this.Label8.Text = "Log using class \"ITOutputLogChannel\" (primarily):";
			// 
			// Label7
			// 
			this.Label7.Location = new System.Drawing.Point(8, 200);
			this.Label7.Name = "Label7";
			this.Label7.Size = new System.Drawing.Size(192, 16);
			this.Label7.TabIndex = 6;
			this.Label7.Text = "Log using class \"ITLogMsg\" only:";
			// 
			// btnLogUsingITLogMsgDirectlyWithParamCtor
			// 
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.Location = new System.Drawing.Point(152, 224);
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.Name = "btnLogUsingITLogMsgDirectlyWithParamCtor";
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.Size = new System.Drawing.Size(128, 32);
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.TabIndex = 8;
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.Text = "ITLogMsg class";
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnLogUsingITLogMsgDirectlyWithParamCtor.Click += new System.EventHandler(this.btnLogUsingITLogMsgDirectlyWithParamCtor_Click);
			// 
			// btnLogUsingITOutputLogChannelCreateLogMsg
			// 
			this.btnLogUsingITOutputLogChannelCreateLogMsg.Location = new System.Drawing.Point(152, 160);
			this.btnLogUsingITOutputLogChannelCreateLogMsg.Name = "btnLogUsingITOutputLogChannelCreateLogMsg";
			this.btnLogUsingITOutputLogChannelCreateLogMsg.Size = new System.Drawing.Size(128, 32);
			this.btnLogUsingITOutputLogChannelCreateLogMsg.TabIndex = 5;
			this.btnLogUsingITOutputLogChannelCreateLogMsg.Text = "CreateLogMsg()";
			this.btnLogUsingITOutputLogChannelCreateLogMsg.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnLogUsingITOutputLogChannelCreateLogMsg.Click += new System.EventHandler(this.btnLogUsingITOutputLogChannelCreateLogMsg_Click);
			// 
			// btnLogUsingITOutputLogChannelQuickLog
			// 
			this.btnLogUsingITOutputLogChannelQuickLog.Location = new System.Drawing.Point(16, 160);
			this.btnLogUsingITOutputLogChannelQuickLog.Name = "btnLogUsingITOutputLogChannelQuickLog";
			this.btnLogUsingITOutputLogChannelQuickLog.Size = new System.Drawing.Size(128, 32);
			this.btnLogUsingITOutputLogChannelQuickLog.TabIndex = 4;
			this.btnLogUsingITOutputLogChannelQuickLog.Text = "QuickLog()";
			this.btnLogUsingITOutputLogChannelQuickLog.Click += new System.EventHandler(this.btnLogUsingITOutputLogChannelQuickLog_Click);
			// 
			// Label1
			// 
			this.Label1.Location = new System.Drawing.Point(8, 24);
			this.Label1.Name = "Label1";
			this.Label1.Size = new System.Drawing.Size(280, 56);
			this.Label1.TabIndex = 0;
			this.Label1.Text = "All of the following functions create 10 logmessages in a loop, showing different" +
				" variants for output. Take a look in the Designer at the source code \"behind th" +
				"e buttons\", to see how the different variants work.";
			// 
			// btnLogUsingITLogLibQuickLog
			// 
			this.btnLogUsingITLogLibQuickLog.Location = new System.Drawing.Point(16, 104);
			this.btnLogUsingITLogLibQuickLog.Name = "btnLogUsingITLogLibQuickLog";
			this.btnLogUsingITLogLibQuickLog.Size = new System.Drawing.Size(128, 32);
			this.btnLogUsingITLogLibQuickLog.TabIndex = 2;
			this.btnLogUsingITLogLibQuickLog.Text = "&QuickLog()";
			this.btnLogUsingITLogLibQuickLog.Click += new System.EventHandler(this.btnLogUsingITLogLibQuickLog_Click);
			// 
			// mnuFile
			// 
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuFileExit});
			this.mnuFile.Text = "&File";
			// 
			// GroupBox10
			// 
			this.GroupBox10.Controls.AddRange(new System.Windows.Forms.Control[] {this.buttonCloseCurLogChannel, this.textboxCurLogchannelStatus, this.Label6, this.buttonOpenCurLogChannel});
			this.GroupBox10.Location = new System.Drawing.Point(208, 80);
			this.GroupBox10.Name = "GroupBox10";
			this.GroupBox10.Size = new System.Drawing.Size(368, 44);
			this.GroupBox10.TabIndex = 9;
			this.GroupBox10.TabStop = false;
			this.GroupBox10.Text = "Open current logchannel";
			// 
			// buttonCloseCurLogChannel
			// 
			this.buttonCloseCurLogChannel.Location = new System.Drawing.Point(240, 12);
			this.buttonCloseCurLogChannel.Name = "buttonCloseCurLogChannel";
			this.buttonCloseCurLogChannel.Size = new System.Drawing.Size(72, 24);
			this.buttonCloseCurLogChannel.TabIndex = 3;
			this.buttonCloseCurLogChannel.Text = "C&lose";
			this.buttonCloseCurLogChannel.Click += new System.EventHandler(this.buttonCloseCurLogChannel_Click);
			// 
			// textboxCurLogchannelStatus
			// 
			this.textboxCurLogchannelStatus.Location = new System.Drawing.Point(56, 16);
			this.textboxCurLogchannelStatus.Name = "textboxCurLogchannelStatus";
			this.textboxCurLogchannelStatus.ReadOnly = true;
			this.textboxCurLogchannelStatus.Size = new System.Drawing.Size(80, 20);
			this.textboxCurLogchannelStatus.TabIndex = 1;
			this.textboxCurLogchannelStatus.Text = "not initialized";
			// 
			// Label6
			// 
			this.Label6.AutoSize = true;
			this.Label6.Location = new System.Drawing.Point(8, 16);
			this.Label6.Name = "Label6";
			this.Label6.Size = new System.Drawing.Size(39, 13);
			this.Label6.TabIndex = 0;
			this.Label6.Text = "Status:";
			// 
			// buttonOpenCurLogChannel
			// 
			this.buttonOpenCurLogChannel.Location = new System.Drawing.Point(160, 12);
			this.buttonOpenCurLogChannel.Name = "buttonOpenCurLogChannel";
			this.buttonOpenCurLogChannel.Size = new System.Drawing.Size(72, 24);
			this.buttonOpenCurLogChannel.TabIndex = 2;
			this.buttonOpenCurLogChannel.Text = "&Open";
			this.buttonOpenCurLogChannel.Click += new System.EventHandler(this.buttonOpenCurLogChannel_Click);
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 1;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpAbout});
			this.mnuHelp.Text = "&Help";
			// 
			// GroupBox7
			// 
			this.GroupBox7.Controls.AddRange(new System.Windows.Forms.Control[] {this.btnEditCfgFile, this.btnShowNameOfCfgFile});
			this.GroupBox7.Location = new System.Drawing.Point(0, 546);
			this.GroupBox7.Name = "GroupBox7";
			this.GroupBox7.Size = new System.Drawing.Size(320, 48);
			this.GroupBox7.TabIndex = 12;
			this.GroupBox7.TabStop = false;
			this.GroupBox7.Text = "Viewing the config file";
			// 
			// btnEditCfgFile
			// 
			this.btnEditCfgFile.Location = new System.Drawing.Point(160, 16);
			this.btnEditCfgFile.Name = "btnEditCfgFile";
			this.btnEditCfgFile.Size = new System.Drawing.Size(152, 24);
			this.btnEditCfgFile.TabIndex = 1;
			this.btnEditCfgFile.Text = "Edit in IT&ConfigManager";
			this.btnEditCfgFile.Click += new System.EventHandler(this.btnEditCfgFile_Click);
			// 
			// btnShowNameOfCfgFile
			// 
			this.btnShowNameOfCfgFile.Location = new System.Drawing.Point(8, 16);
			this.btnShowNameOfCfgFile.Name = "btnShowNameOfCfgFile";
			this.btnShowNameOfCfgFile.Size = new System.Drawing.Size(144, 24);
			this.btnShowNameOfCfgFile.TabIndex = 0;
			this.btnShowNameOfCfgFile.Text = "Show na&me of config file";
			this.btnShowNameOfCfgFile.Click += new System.EventHandler(this.btnShowNameOfCfgFile_Click);
			// 
			// GroupBox1
			// 
			this.GroupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {this.Label5, this.textboxInitStatus, this.Label4, this.btnDeinitITLogLib, this.btnInitITLogLib});
			this.GroupBox1.Name = "GroupBox1";
			this.GroupBox1.Size = new System.Drawing.Size(576, 80);
			this.GroupBox1.TabIndex = 7;
			this.GroupBox1.TabStop = false;
			this.GroupBox1.Text = "Initialization of the logging library";
			// 
			// Label5
			// 
			this.Label5.Location = new System.Drawing.Point(272, 16);
			this.Label5.Name = "Label5";
			this.Label5.Size = new System.Drawing.Size(224, 32);
			this.Label5.TabIndex = 3;
			this.Label5.Text = "Note: On initialization, ITLogLib always also opens the standard logchannel, \"Std" +
				"Log\".";
			// 
			// textboxInitStatus
			// 
			this.textboxInitStatus.Location = new System.Drawing.Point(56, 16);
			this.textboxInitStatus.Name = "textboxInitStatus";
			this.textboxInitStatus.ReadOnly = true;
			this.textboxInitStatus.Size = new System.Drawing.Size(80, 20);
			this.textboxInitStatus.TabIndex = 1;
			this.textboxInitStatus.Text = "not initialized";
			// 
			// Label4
			// 
			this.Label4.AutoSize = true;
			this.Label4.Location = new System.Drawing.Point(8, 16);
			this.Label4.Name = "Label4";
			this.Label4.Size = new System.Drawing.Size(39, 13);
			this.Label4.TabIndex = 0;
			this.Label4.Text = "Status:";
			// 
			// btnDeinitITLogLib
			// 
			this.btnDeinitITLogLib.Location = new System.Drawing.Point(160, 48);
			this.btnDeinitITLogLib.Name = "btnDeinitITLogLib";
			this.btnDeinitITLogLib.Size = new System.Drawing.Size(96, 23);
			this.btnDeinitITLogLib.TabIndex = 4;
			this.btnDeinitITLogLib.Text = "&Deinit ITLogLib";
			this.btnDeinitITLogLib.Click += new System.EventHandler(this.btnDeinitITLogLib_Click);
			// 
			// btnInitITLogLib
			// 
			this.btnInitITLogLib.Location = new System.Drawing.Point(160, 16);
			this.btnInitITLogLib.Name = "btnInitITLogLib";
			this.btnInitITLogLib.Size = new System.Drawing.Size(96, 23);
			this.btnInitITLogLib.TabIndex = 2;
			this.btnInitITLogLib.Text = "&Init ITLogLib";
			this.btnInitITLogLib.Click += new System.EventHandler(this.btnInitITLogLib_Click);
			// 
			// MainMenu1
			// 
			this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {																					 this.mnuFile, this.mnuHelp});
			// 
			// GroupBox6
			// 
			this.GroupBox6.Controls.AddRange(new System.Windows.Forms.Control[] {																						 this.comboboxWriteoutAndExitTestMode, this.btnTestWriteoutAndExit});
			this.GroupBox6.Location = new System.Drawing.Point(320, 546);
			this.GroupBox6.Name = "GroupBox6";
			this.GroupBox6.Size = new System.Drawing.Size(256, 48);
			this.GroupBox6.TabIndex = 13;
			this.GroupBox6.TabStop = false;
			this.GroupBox6.Text = "\"Write-out and exit\"-test";
			// 
			// comboboxWriteoutAndExitTestMode
			// 
			this.comboboxWriteoutAndExitTestMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboboxWriteoutAndExitTestMode.Items.AddRange(new object[] {                                                                              "Use QuickLog",                                                                              "Use ITLogMsg"});
			this.comboboxWriteoutAndExitTestMode.Location = new System.Drawing.Point(8, 16);
			this.comboboxWriteoutAndExitTestMode.Name = "comboboxWriteoutAndExitTestMode";
			this.comboboxWriteoutAndExitTestMode.Size = new System.Drawing.Size(104, 21);
			this.comboboxWriteoutAndExitTestMode.TabIndex = 1;
			// 
			// btnTestWriteoutAndExit
			// 
			this.btnTestWriteoutAndExit.Location = new System.Drawing.Point(120, 16);
			this.btnTestWriteoutAndExit.Name = "btnTestWriteoutAndExit";
			this.btnTestWriteoutAndExit.Size = new System.Drawing.Size(128, 23);
			this.btnTestWriteoutAndExit.TabIndex = 0;
			this.btnTestWriteoutAndExit.Text = "Test &write-out and exit";
			this.btnTestWriteoutAndExit.Click += new System.EventHandler(this.btnTestWriteoutAndExit_Click);
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(576, 595);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {																  this.GroupBox5, this.GroupBox2, this.GroupBox10, this.GroupBox7, this.GroupBox1, this.GroupBox6, this.GroupBox8});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.Menu = this.MainMenu1;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ITLogDemo for C#";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
			this.GroupBox8.ResumeLayout(false);
			this.GroupBox5.ResumeLayout(false);
			this.GroupBox2.ResumeLayout(false);
			this.GroupBox9.ResumeLayout(false);
			this.GroupBox4.ResumeLayout(false);
			this.GroupBox3.ResumeLayout(false);
			this.GroupBox10.ResumeLayout(false);
			this.GroupBox7.ResumeLayout(false);
			this.GroupBox1.ResumeLayout(false);
			this.GroupBox6.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void mnuFileExit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void mnuHelpAbout_Click(object sender, System.EventArgs e)
		{
			AboutForm aboutForm = new AboutForm();

			// Modal: returns only when the about box is closed. A form shown with ShowDialog is
			// not disposed on close, hence the explicit Dispose.
			aboutForm.ShowDialog(this);
			aboutForm.Dispose();
		}

		private void MainForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Escape exits only without Shift held. Escape with Shift is ignored.
			if (e.KeyCode == Keys.Escape && !e.Shift)
			{
				Application.Exit();
			}
		}
		
		// close
		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Has to be done because any pending logmsgs are transferred to ITLogLib CppDll-
			// wrapping-class when the logmsg-objects are finalized (Finalizers are processed upon
			// shutdown). When the logmsgs are aready finalized, they are lost!
			TransferPendingLogMsgsToITLogLib();
			// Must follow the transfer, so that messages handed over by finalizers still reach an
			// initialized library.
			ITLogLib.Deinitialize();
		}

		//
		// utility
		//
		private void SetTrueIfTrue(ref bool bVarToSet, bool bValueToTest)
		{
			// Only ever sets the flag, never clears it, so a flag fed by many calls ends true if
			// any one failed: false, true, false gives true.
			if (bValueToTest) { bVarToSet = true; }
		}

		private bool CheckITLogLibInitializedWithMsgBoxIfNot()
		{
            if (!ITLogLib.IsInitialized)
            {
                MessageBox.Show("ITLogLib is not initialized!");
                // Callers treat false as "abort the action"; the message box has already been
                // shown.
                return false;
            }
            return true;
		}

		private void MsgBoxForFailedMethodCall(string MethodName)
		{
			// Reads the library's last error, so it must be called right after the failing call,
			// before any other library call can overwrite it.
			MessageBox.Show("Code: " + ITLogLib.LastErrorCode + ", Description: " + ITLogLib.LastErrorDescription, "Method " + MethodName + " returned error code.");
		}

		private void TransferPendingLogMsgsToITLogLib()
		{
			GC.Collect();
			// GC.Collect only starts collection and does not wait for finalizers, so this waits
			// until the finalizer thread has handed every unsent ITLogMsg object to ITLogLib.
			GC.WaitForPendingFinalizers();
			// A fixed pause after the finalizers have run.
			Thread.Sleep(WAIT_PERIOD_FOR_LOGMSG_FINALIZATION_IN_MS);
		}

        /// <summary>
        /// An uninitialized library always gives false. An open channel gives true. For a closed
        /// channel, a warning is shown and the argument becomes the result. With true the caller
        /// goes on anyway; with false it stops. Callers that need the ITOutputLogChannel object
        /// pass false.
        /// </summary>
        private bool CheckSelectedChannelIsReadyWithMsgBoxIfNot(bool ContinueWithOutputWillBeThrownAwayMsgIfOnlyTheLogChannelIsClosed)
		{
			string  strMsg;

			if (!CheckITLogLibInitializedWithMsgBoxIfNot())
            {
                return false;
            }
			
            if (IsSelectedChannelOpen())
            {
                return true;
            }
			    
			strMsg = "The selected logchannel is not open.";

			if (ContinueWithOutputWillBeThrownAwayMsgIfOnlyTheLogChannelIsClosed)
            {
                strMsg += " So ITLogLib will throw our output away silently.";
            }

			MessageBox.Show(strMsg, "Note");

			if (ContinueWithOutputWillBeThrownAwayMsgIfOnlyTheLogChannelIsClosed)
            {
                return true;
            }
            return false;
		}

		private bool IsSelectedChannelOpen()
		{
			// A channel counts as open exactly when the library returns an object for the selected
			// name.
			return (ITLogLib.get_LogChannel(SelLogChannelName) != null);
		}

		private void UpdateInitStatus()
		{
			// The channel box is refreshed as well, since initializing or deinitializing changes
			// which channels the library reports as open.
			textboxInitStatus.Text = ITLogLib.IsInitialized ? "initialized" : "not initialized";
			UpdateCurLogChannelStatus();
		}

		//
		// GUI events
		//
		private void btnInitITLogLib_Click(object sender, System.EventArgs e)
		{
			// On failure the library's error is shown. The status boxes are refreshed either way,
			// so they show the real state after a partial failure too.
			if (!ITLogLib.Initialize(LogAppName, LogCfgFile, LogLicenseKey))
            {
                MsgBoxForFailedMethodCall("Initialize");
            }

			UpdateInitStatus();
		}

		private void btnDeinitITLogLib_Click(object sender, System.EventArgs e)
		{
			// Flushes finalizable messages while the library is still initialized; after
			// Deinitialize they would be lost.
			TransferPendingLogMsgsToITLogLib();

			if (!ITLogLib.Deinitialize()) 
            {
                MsgBoxForFailedMethodCall("Deinitialize");
            }

			UpdateInitStatus();
		}
		
		// current channel
		private string SelLogChannelName
		{
			// Returns the combo box item's text, which is used directly as the channel name in
			// every library call.
			get
			{
				object selected = comboboxSelectCurLogchannel.SelectedItem;

				if (selected == null)
					return "";
				else 
					return selected.ToString();
			}
		}

		private void comboboxSelectCurLogchannel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			UpdateCurLogChannelStatus();
		}

		private void UpdateCurLogChannelStatus()
		{
			textboxCurLogchannelStatus.Text = (IsSelectedChannelOpen()) ? "open" : "closed";
		}

		private void buttonOpenCurLogChannel_Click(object sender, System.EventArgs e)
		{
			// A null result is the failure signal; the library's error details are then shown.
			ITOutputLogChannel logChannel = ITLogLib.OpenLogChannel(SelLogChannelName);
			if (logChannel == null)
			{
				MsgBoxForFailedMethodCall("OpenLogChannel");
			}

			UpdateCurLogChannelStatus();
		}

		private void buttonCloseCurLogChannel_Click(object sender, System.EventArgs e)
		{
			// makes sure that logmessages pending for the closed channel are not thrown away
			TransferPendingLogMsgsToITLogLib();

			// The status box is refreshed even when closing fails.
			if (!ITLogLib.CloseLogChannel(SelLogChannelName))
			{
				MsgBoxForFailedMethodCall("CloseLogChannel");
			}
	
			UpdateCurLogChannelStatus();
		}

		private void btnLogUsingITLogLibQuickLog_Click(object sender, System.EventArgs e)
		{
			// We test the selected log channel status here because .NET output otherwise
			// would be thrown away silently.
            if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(true))
            {
                return;
            }

			// Ten messages, whose texts are "0" to "9", all at info level, to the selected channel
			// by name.
			for (int i = 0; i <= 9; i++)
			{
				if (!ITLogLib.QuickLog(TestModule, TestCase, 
										i.ToString(), // log message text
                                        ITLogLevel.LEVEL_INFO, // log level
                                        SelLogChannelName))
				{
					MsgBoxForFailedMethodCall("QuickLog");
					break;
				}
			}
		}

		private void btnLogUsingITOutputLogChannelQuickLog_Click(object sender, System.EventArgs e)
		{
            // Passes false because the channel object itself is needed below, and a closed channel
            // would yield none.
            if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(false))
            {
                return;
            }
			ITOutputLogChannel logChannel = ITLogLib.get_LogChannel(SelLogChannelName);
			if (logChannel == null) 
			{
				MsgBoxForFailedMethodCall("LogChannel");
				return;
			}
				
			for (int i = 0; i <= 9; i++)
			{
				// The channel overload takes neither a level nor a channel name; the channel
				// object supplies the target.
				if (!logChannel.QuickLog(TestModule, TestCase, 
										 i.ToString()))
				{

					MsgBoxForFailedMethodCall("QuickLog");
					break;
				}
			}
		}

		private void btnLogUsingITOutputLogChannelCreateLogMsg_Click(object sender, System.EventArgs e)
		{
			if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(false))
			{
                return;
			}

			ITOutputLogChannel logChannel = ITLogLib.get_LogChannel(SelLogChannelName);
			if (logChannel == null) 
			{
				MsgBoxForFailedMethodCall("LogChannel");
				return;
			}

			// The checkbox chooses between disposing each message at the end of its pass and
			// leaving it for the garbage collector.
			if (!chkboxForgetToCallSend.Checked)
			{
				for (int i = 0; i <= 9; i++)
				{
					using(ITLogMsg msg = logChannel.CreateLogMsg(TestModule, TestCase))
					{
						msg.Add(i);
					}
				}
			}
			else
			{
				// test - deliberately forget to send
				for (int i = 0; i <= 9; i++)
				{
					// The reference is dropped at the end of each pass, so the ten objects reach
					// the library only when finalized. That happens through Collect Garbage,
					// Deinit, Close or form closing.
					ITLogMsg msg = logChannel.CreateLogMsg(TestModule, TestCase);
					msg.Add(i);
				}
			}
		}

		private void btnLogUsingITLogMsgDirectlyWithParamCtor_Click(object sender, System.EventArgs e)
		{
			if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(true))
            {
                return;
            }

			// Create message object with relevant method and logger name from constructor in one step.
			for (int i = 0; i <= 9; i++)
			{
				ITLogMsg msg = new ITLogMsg(TestModule,
                                            TestCase, 
											ITLogLevel.LEVEL_INFO, 
											SelLogChannelName);

				// The finally still sends the message if Add throws, unless the checkbox
				// deliberately suppresses Send.
				try
				{
					msg.Add(i);
				}
				finally
				{
					if (!chkboxForgetToCallSend.Checked)
					{
						msg.Send();
					}
				}
			}
		}

		private void btnLogWithParams_Click(object sender, System.EventArgs e)
		{
			if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(true))
			{
                return;
			}
				
			// reuse message object (neede here for parameter adding)
			ITLogMsg msg = new ITLogMsg();
			// Collects failures from all forty AddParam calls, so a single error box appears at
			// the end instead of one per failure.
			bool bAddParamFailed = false;

			// The one object from the parameterless constructor is re-created by Create on each
			// pass, then filled and sent.
			for (int i = 0; i <= 9; i++)
			{
				// create message handle data structures
				msg.Create(TestModule,
                           TestCase, 
						   ITLogLevel.LEVEL_INFO, 
						   SelLogChannelName);

				msg.Add(i + CrLf);

				// The four calls cover each combination of the two boolean flags: false/false,
				// false/true, true/false and true/true. Each parameter's name and value text label
				// which combination it shows.
				SetTrueIfTrue(ref bAddParamFailed, !msg.AddParam("Param_vn", "nothing shown", false, false));
				msg.Add(CrLf);
            
				SetTrueIfTrue(ref bAddParamFailed, !msg.AddParam("Param_vN", "name shown", false, true));
				msg.Add(CrLf);
            
				SetTrueIfTrue(ref bAddParamFailed, !msg.AddParam("Param_Vn", "value shown", true, false));
				msg.Add(CrLf);

				SetTrueIfTrue(ref bAddParamFailed, !msg.AddParam("Param_VN", "all shown", true, true));

				if (!chkboxForgetToCallSend.Checked)
				{
					// logmsg is complete - send it away
					msg.Send();
				}
			}

			if (bAddParamFailed)
			{
				MsgBoxForFailedMethodCall("AddParam");
			}
		}

		private void btnCollectGarbage_Click(object sender, System.EventArgs e)
		{
			// Only starts a collection and does not wait for finalizers, so pending messages may
			// reach the library somewhat later.
			System.GC.Collect();
		}

		private void btnShowNameOfCurrentLogfile_Click(object sender, System.EventArgs e)
		{
			ITOutputLogChannel logChannel;

            if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(false))
            {
                return;
            }
			
			logChannel = ITLogLib.get_LogChannel(SelLogChannelName);

			if (logChannel == null) 
			{
				MessageBox.Show("LogChannel is not open.");
				return;
			}

			// Works only on an open channel, which the false argument above guarantees.
			MessageBox.Show("Current LogFile: " + logChannel.CurrentLogFile, "Success");
		}

		private void btnShowLogfileInITLogBook_Click(object sender, System.EventArgs e)
		{
			ITOutputLogChannel logChannel;

            if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(false))
            {
                return;
            }
			
			logChannel = ITLogLib.get_LogChannel(SelLogChannelName);
			
			if (logChannel == null)
			{
				MessageBox.Show("LogChannel is not open.");
				return;
			}
			
			// Open associated logfile with associated logfile-viewer.
            ITLogLib.RunApplication(logChannel.CurrentLogFile);
		}

		private void btnShowNameOfCfgFile_Click(object sender, System.EventArgs e)
		{
            // The config file name is only available once the library is initialized.
            if (!CheckITLogLibInitializedWithMsgBoxIfNot())
            {
                return;
            }

			MessageBox.Show(ITLogLib.ConfigFile, "Config file");
        }

		private void btnEditCfgFile_Click(object sender, System.EventArgs e)
		{
            if (!CheckITLogLibInitializedWithMsgBoxIfNot())
            {
                return;
            }

			if (ITLogLib.ConfigFile == "")
			{
				MessageBox.Show("No config file. Did you initialize ITLogLib?");
				return;
			}

			// Open config file with associated configfile-editor.
            ITLogLib.RunApplication(ITLogLib.ConfigFile);
		}

		private void btnTestWriteoutAndExit_Click(object sender, System.EventArgs e)
		{
            if (!CheckSelectedChannelIsReadyWithMsgBoxIfNot(true))
            {
                return;
            }

			// We test the selected log channel status here because .NET output otherwise
			// would be thrown away silently.

			bool bUseITLogMsg = (comboboxWriteoutAndExitTestMode.SelectedIndex == 1);

			// Send several logmessages. These wll be sent with ITRCV_LOG_MSG_EVTs. After
			// each 10 messages send or so, the reciver-thread in ITLogLib will do
			// actuallly process the logmsgs message queue (upon receiving ITRCV_LOG_MSG_EVT).
			// All other logmsgs sent will be left in queue - as long as we don't give ITLogLib
			// a chance to process ITRCV_LOG_MSG_EVTs by releasing control to the
			// reciver-thread by doing something e.g. msgbox, sleep, ...

			for (int i = 0; i < 100; i++)
			{
				// Index 1 of the mode box ("Use ITLogMsg") selects message objects; index 0
				// selects QuickLog.
				if (!bUseITLogMsg)
				{
					if (!ITLogLib.QuickLog(TestModule, TestCase, 
                                           i.ToString(),
                                           ITLogLevel.LEVEL_INFO, 
                                           SelLogChannelName))
					{
						MsgBoxForFailedMethodCall("QuickLog");
						// A failure aborts the whole test; the library is neither flushed nor
						// deinitialized here, and the application keeps running.
						return;
					}
				}
				else
				{
					// A fresh object on each of the 100 passes; when Send is skipped, each one
					// waits for finalization.
					ITLogMsg msg = new ITLogMsg(TestModule,
                                                TestCase, 
								                ITLogLevel.LEVEL_INFO, 
								                SelLogChannelName);

					msg.Add(i);

					if (!chkboxForgetToCallSend.Checked)
					{
						// logmsg is complete - let's send it away
						msg.Send();
					}
				}
			}

			// Write out all these messages to the logfile BEFORE exiting the application.
			TransferPendingLogMsgsToITLogLib();

            // Sent after the flush, so it is the last message queued before Deinitialize. Its
            // return value is ignored.
            ITLogLib.QuickLog(TestModule, TestCase,
                              "Last message before deinitialization and exit.",
                              ITLogLevel.LEVEL_INFO,
                              SelLogChannelName);

			// Before being able to exit ITLogLib has to be shutdown. During shut down ITLogLib processes 
			// all pending tasks and messages! Then it finally releases the logfile saving the logmsgs.

            ITLogLib.Deinitialize();
			// Runs only after Deinitialize has returned, so the library has finished its pending
			// work before exit is requested.
			Application.Exit();
		}
	}
}
