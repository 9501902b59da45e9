using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using branoZo.ITLogLib2;
using Xunit;

// The tests share ITLogLib's global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ITLogLib2.Tests
{
	/// <summary>
	/// Each test starts with ITLogLib deinitialized and no log files, in a working directory from
	/// which MainForm's ..\..\LogCfgFile.icf reaches the copy beside the test assembly.
	/// </summary>
	public abstract class LogTestBase : IDisposable
	{
		protected const string CfgFile = @"..\..\LogCfgFile.icf";

		static LogTestBase()
		{
			Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "run", "Debug")).FullName;
		}

		protected LogTestBase()
		{
			ITLogLib.Deinitialize();
			foreach (string LogFile in Directory.GetFiles(".", "*.log"))
			{
				File.Delete(LogFile);
			}
		}

		public virtual void Dispose()
		{
			GC.Collect();
			GC.WaitForPendingFinalizers();
			ITLogLib.Deinitialize();
		}

		/// <summary>
		/// The entries of a channel's log file, each split into time, level, module, case, text
		/// and parameters.
		/// </summary>
		protected static string[][] Entries(string LogChannelName)
		{
			string LogFile = LogChannelName + ".log";
			if (!File.Exists(LogFile))
			{
				return new string[0][];
			}
			return Regex.Split(File.ReadAllText(LogFile), @"(?m)^(?=\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}\t)")
				.Where(Entry => Entry != "")
				.Select(Entry => Entry.TrimEnd('\n').Split('\t'))
				.ToArray();
		}
	}
}
