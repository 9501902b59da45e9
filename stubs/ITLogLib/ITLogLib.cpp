// Stand-in for the native ITLogLib library, which can't be had here. It exports only the calls
// that the .NET wrapper branoZo.ITLogLib2 makes through NativeMethodsITLogLib2, and does their
// work for real: channels read from the config file, log files appended to, messages built and
// sent. Built with g++ into libITLogLib.so by the library's project file.
//
// Config file: one "ChannelName=LogFile" a line; blank lines and lines starting with ';' are
// skipped; a relative LogFile is relative to the working directory.
// Log entry: time, level, module, case, text, then each parameter as Name=Value, tab-separated.

#include <cerrno>
#include <climits>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <ctime>
#include <fstream>
#include <map>
#include <mutex>
#include <new>
#include <set>
#include <string>
#include <thread>
#include <spawn.h>
#include <sys/time.h>
#include <sys/wait.h>
#include <unistd.h>

extern char** environ;

#define EXPORT extern "C" __attribute__((visibility("default")))

enum ErrorCode : short
{
	ERR_NOT_INITIALIZED = 1,
	ERR_ALREADY_INITIALIZED,
	ERR_CONFIG_FILE,
	ERR_UNKNOWN_CHANNEL,
	ERR_CHANNEL_NOT_OPEN,
	ERR_LOG_FILE,
	ERR_EMPTY_MSG,
	ERR_RUN_APPLICATION,
};

struct Channel
{
	std::string LogFile;
	FILE* pFile = nullptr;
};

struct ITLogMsg
{
	bool bNull = true;
	std::string Module, Case, Text, ChannelName, Time, Params;
	int LogLevel = 0;
};

// The 8 bytes that the wrapper allocates for a message hold a pointer to its data.
struct ITLogMsgX
{
	ITLogMsg* pMsg;
};

// One mutex for all state: the .NET finalizer thread sends messages too.
static std::mutex g_Mutex;
static bool g_bInitialized = false;
static std::string g_ConfigFile;
static std::map<std::string, Channel> g_Channels;
static short g_LastErrorCode = 0;
static std::string g_LastErrorDescription;

// Strings handed out for the caller to copy at once.
static thread_local std::string t_Result;

static const char* Result(const std::string& Value)
{
	t_Result = Value;
	return t_Result.c_str();
}

static bool Fail(short Code, const std::string& Description)
{
	g_LastErrorCode = Code;
	g_LastErrorDescription = Description;
	return false;
}

static std::string Trim(const std::string& s)
{
	size_t Begin = s.find_first_not_of(" \t\r\n");
	size_t End = s.find_last_not_of(" \t\r\n");
	return Begin == std::string::npos ? "" : s.substr(Begin, End - Begin + 1);
}

// Backslashes are read as '/', and a relative path is taken from the working directory.
static std::string FullPath(std::string Path)
{
	for (char& c : Path)
	{
		if (c == '\\')
		{
			c = '/';
		}
	}
	char Cwd[PATH_MAX];
	if (!Path.empty() && Path[0] != '/' && getcwd(Cwd, sizeof(Cwd)))
	{
		Path = std::string(Cwd) + "/" + Path;
	}
	char Resolved[PATH_MAX];
	return realpath(Path.c_str(), Resolved) ? std::string(Resolved) : Path;
}

static std::string Now()
{
	timeval Tv;
	gettimeofday(&Tv, nullptr);
	tm Local;
	localtime_r(&Tv.tv_sec, &Local);
	char Buf[40];
	size_t n = strftime(Buf, sizeof(Buf), "%Y-%m-%d %H:%M:%S", &Local);
	snprintf(Buf + n, sizeof(Buf) - n, ".%03d", (int)(Tv.tv_usec / 1000));
	return Buf;
}

static std::string LevelName(int LogLevel)
{
	static const char* Names[] = { "INFO", "WARNING", "ERROR", "ALARM" };
	std::string Name;
	for (int i = 0; i < 4; i++)
	{
		if (LogLevel & (1 << i))
		{
			Name += (Name.empty() ? "" : "|") + std::string(Names[i]);
		}
	}
	return Name.empty() ? std::to_string(LogLevel) : Name;
}

// Caller holds g_Mutex. A closed or unknown channel drops the entry and succeeds.
static bool WriteEntry(const std::string& ChannelName, const std::string& Time, int LogLevel,
	const std::string& Module, const std::string& Case, const std::string& Text, const std::string& Params)
{
	if (!g_bInitialized)
	{
		return Fail(ERR_NOT_INITIALIZED, "ITLogLib is not initialized.");
	}
	auto it = g_Channels.find(ChannelName);
	if (it == g_Channels.end() || !it->second.pFile)
	{
		return true;
	}
	fprintf(it->second.pFile, "%s\t%s\t%s\t%s\t%s%s\n", Time.c_str(), LevelName(LogLevel).c_str(),
		Module.c_str(), Case.c_str(), Text.c_str(), Params.c_str());
	fflush(it->second.pFile);
	return true;
}

// Caller holds g_Mutex.
static bool OpenChannel(const std::string& Name)
{
	if (!g_bInitialized)
	{
		return Fail(ERR_NOT_INITIALIZED, "ITLogLib is not initialized.");
	}
	auto it = g_Channels.find(Name);
	if (it == g_Channels.end())
	{
		return Fail(ERR_UNKNOWN_CHANNEL, "Logchannel \"" + Name + "\" is not in the config file " + g_ConfigFile + ".");
	}
	if (!it->second.pFile)
	{
		it->second.pFile = fopen(it->second.LogFile.c_str(), "a");
		if (!it->second.pFile)
		{
			return Fail(ERR_LOG_FILE, "Log file " + it->second.LogFile + " can't be opened: " + strerror(errno));
		}
	}
	return true;
}

// Caller holds g_Mutex.
static void CloseAllChannels()
{
	for (auto& Entry : g_Channels)
	{
		if (Entry.second.pFile)
		{
			fclose(Entry.second.pFile);
		}
	}
	g_Channels.clear();
	g_ConfigFile.clear();
	g_bInitialized = false;
}

EXPORT bool ITLogLib_Initialize(const char* AppName, const char* CfgFile, const char* LicenseKey)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	if (g_bInitialized)
	{
		return Fail(ERR_ALREADY_INITIALIZED, "ITLogLib is already initialized.");
	}
	std::string ConfigFile = FullPath(CfgFile);
	std::ifstream Config(ConfigFile);
	if (!Config)
	{
		return Fail(ERR_CONFIG_FILE, "Config file " + ConfigFile + " can't be read.");
	}
	std::string Line;
	while (std::getline(Config, Line))
	{
		Line = Trim(Line);
		size_t Equals = Line.find('=');
		if (Line.empty() || Line[0] == ';' || Equals == std::string::npos)
		{
			continue;
		}
		g_Channels[Trim(Line.substr(0, Equals))].LogFile = FullPath(Trim(Line.substr(Equals + 1)));
	}
	g_ConfigFile = ConfigFile;
	g_bInitialized = true;
	if (!OpenChannel("StdLog"))
	{
		CloseAllChannels();
		return false;
	}
	return true;
}

EXPORT bool ITLogLib_Deinitialize()
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	if (!g_bInitialized)
	{
		return Fail(ERR_NOT_INITIALIZED, "ITLogLib is not initialized.");
	}
	CloseAllChannels();
	return true;
}

EXPORT bool ITLogLib_IsInitialized()
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return g_bInitialized;
}

EXPORT const char* ITLogLib_ConfigFile()
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return Result(g_ConfigFile);
}

EXPORT const char* ITLogLib_LastErrorDescription()
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return Result(g_LastErrorDescription);
}

EXPORT short ITLogLib_LastErrorCode()
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return g_LastErrorCode;
}

EXPORT bool ITLogLib_OpenLogChannel(const char* Name)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return OpenChannel(Name);
}

EXPORT bool ITLogLib_CloseLogChannel(const char* Name)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	auto it = g_Channels.find(Name);
	if (it == g_Channels.end() || !it->second.pFile)
	{
		return Fail(ERR_CHANNEL_NOT_OPEN, "Logchannel \"" + std::string(Name) + "\" is not open.");
	}
	fclose(it->second.pFile);
	it->second.pFile = nullptr;
	return true;
}

EXPORT bool ITLogLib_QuickLog(const char* Module, const char* Case, const char* Text, int LogLevel, const char* ChannelName)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return WriteEntry(ChannelName, Now(), LogLevel, Module, Case, Text, "");
}

// Hands the file to xdg-open, the desktop's associated program, without waiting for it.
EXPORT bool ITLogLib_RunApplication(const char* FileName)
{
	char* Argv[] = { (char*)"xdg-open", (char*)FileName, nullptr };
	pid_t Pid;
	int Error = posix_spawnp(&Pid, "xdg-open", nullptr, nullptr, Argv, environ);
	if (Error != 0)
	{
		std::lock_guard<std::mutex> Lock(g_Mutex);
		return Fail(ERR_RUN_APPLICATION, "xdg-open can't be started for " + std::string(FileName) + ": " + strerror(Error));
	}
	std::thread([Pid] { waitpid(Pid, nullptr, 0); }).detach();
	return true;
}

EXPORT bool ITOutputLogChannel_IsOpen(const char* Name)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	auto it = g_Channels.find(Name);
	return it != g_Channels.end() && it->second.pFile;
}

EXPORT const char* ITOutputLogChannel_CurrentLogFile(const char* Name)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	auto it = g_Channels.find(Name);
	return Result(it != g_Channels.end() && it->second.pFile ? it->second.LogFile : "");
}

// A channel's name as a native string; one lives for each name for the life of the process.
EXPORT std::string* StdString_FromSzStr(const char* Text)
{
	static std::set<std::string> Names;
	std::lock_guard<std::mutex> Lock(g_Mutex);
	return const_cast<std::string*>(&*Names.insert(Text).first);
}

EXPORT const char* StdString_CStr(std::string* pThis)
{
	return pThis->c_str();
}

EXPORT void* ITLogLib_new(unsigned int Size)
{
	return operator new(Size, std::nothrow);
}

EXPORT void ITLogLib_delete(void* p)
{
	operator delete(p);
}

EXPORT ITLogMsgX* ITLogMsg_ctor(ITLogMsgX* pThis)
{
	pThis->pMsg = new ITLogMsg();
	return pThis;
}

EXPORT void ITLogMsg_dtor(ITLogMsgX* pThis)
{
	delete pThis->pMsg;
}

EXPORT bool ITLogMsg_Create(ITLogMsgX* pThis, const char* Module, const char* Case, int LogLevel, const char* ChannelName)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	*pThis->pMsg = ITLogMsg();
	pThis->pMsg->bNull = false;
	pThis->pMsg->Module = Module;
	pThis->pMsg->Case = Case;
	pThis->pMsg->LogLevel = LogLevel;
	pThis->pMsg->ChannelName = ChannelName;
	pThis->pMsg->Time = Now();
	return true;
}

EXPORT bool ITLogMsg_Add(ITLogMsgX* pThis, const char* Text)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	if (pThis->pMsg->bNull)
	{
		return Fail(ERR_EMPTY_MSG, "The logmessage is empty: Create was not called.");
	}
	pThis->pMsg->Text += Text;
	return true;
}

// The parameter always goes with the message; the flags say what of it is also added to the text.
EXPORT bool ITLogMsg_AddParam(ITLogMsgX* pThis, const char* Name, const char* Value, bool CopyValueToMsgText, bool CopyNameToMsgText)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	ITLogMsg& Msg = *pThis->pMsg;
	if (Msg.bNull)
	{
		return Fail(ERR_EMPTY_MSG, "The logmessage is empty: Create was not called.");
	}
	Msg.Params += std::string("\t") + Name + "=" + Value;
	if (CopyNameToMsgText)
	{
		Msg.Text += Name;
	}
	if (CopyNameToMsgText && CopyValueToMsgText)
	{
		Msg.Text += "=";
	}
	if (CopyValueToMsgText)
	{
		Msg.Text += Value;
	}
	return true;
}

// Send and Cancel end the message: it is empty again afterwards.
EXPORT bool ITLogMsg_Send(ITLogMsgX* pThis)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	if (!pThis || pThis->pMsg->bNull)
	{
		return Fail(ERR_EMPTY_MSG, "The logmessage is empty: nothing to send.");
	}
	ITLogMsg& Msg = *pThis->pMsg;
	Msg.bNull = true;
	return WriteEntry(Msg.ChannelName, Msg.Time, Msg.LogLevel, Msg.Module, Msg.Case, Msg.Text, Msg.Params);
}

EXPORT bool ITLogMsg_Cancel(ITLogMsgX* pThis)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	if (pThis->pMsg->bNull)
	{
		return Fail(ERR_EMPTY_MSG, "The logmessage is empty: nothing to cancel.");
	}
	pThis->pMsg->bNull = true;
	return true;
}

EXPORT bool ITLogMsg_WillBeLogged(ITLogMsgX* pThis)
{
	std::lock_guard<std::mutex> Lock(g_Mutex);
	auto it = g_Channels.find(pThis->pMsg->ChannelName);
	return !pThis->pMsg->bNull && g_bInitialized && it != g_Channels.end() && it->second.pFile;
}

EXPORT void ITLogMsg_AddLogLevel(ITLogMsgX* pThis, int LogLevel)
{
	pThis->pMsg->LogLevel |= LogLevel;
}

EXPORT int ITLogMsg_LogLevel(ITLogMsgX* pThis)
{
	return pThis->pMsg->LogLevel;
}

EXPORT void ITLogMsg_SetLogLevel(ITLogMsgX* pThis, int LogLevel)
{
	pThis->pMsg->LogLevel = LogLevel;
}

EXPORT const char* ITLogMsg_GetLogChannelName(ITLogMsgX* pThis)
{
	return pThis->pMsg->ChannelName.c_str();
}

EXPORT const char* ITLogMsg_GetText(ITLogMsgX* pThis)
{
	return pThis->pMsg->Text.c_str();
}

EXPORT const char* ITLogMsg_GetCase(ITLogMsgX* pThis)
{
	return pThis->pMsg->Case.c_str();
}

EXPORT const char* ITLogMsg_GetModule(ITLogMsgX* pThis)
{
	return pThis->pMsg->Module.c_str();
}

EXPORT const char* ITLogMsg_TimeAsString(ITLogMsgX* pThis)
{
	return pThis->pMsg->Time.c_str();
}

EXPORT bool ITLogMsg_IsNull(ITLogMsgX* pThis)
{
	return pThis->pMsg->bNull;
}
