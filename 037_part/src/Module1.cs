/*
 * Declares native entry points from the Win32 kernel, the C runtime and MFC/ATL string, file-find,
 * critical-section, internet-session and time helpers, and implements small routines that read and
 * write fields of native recorder, playback, analyzer, backup and application structures through
 * fixed int, long and byte offsets. Worker threads are stopped in one pattern: clear a run-flag
 * slot, optionally signal an event, wait on the thread handle with a timeout, then close and zero
 * the handle so a repeat call skips the join. Several routines are comparator callbacks with the
 * (void*, void*) shape used by qsort, and others translate event bitmasks and type codes into flag
 * bits. Process-wide settings live in g_ globals written by the Set, Activate and Initialization
 * routines and read by RecordThreadProc and the bandwidth check. A playback object must pass
 * through InitPlayback before ReleasePlayback or StopPlaybackThread, since those only release
 * slots that hold nonzero values.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using ATL;

internal partial class Module1
{
    /// <summary>
    /// Paired with EncodePointer: a pointer passed through EncodePointer is recovered by
    /// DecodePointer in the same process; the reliability contract promises no state corruption, so
    /// the call may run inside constrained execution regions.
    /// </summary>
    [DllImport("KERNEL32.dll")]
    [SecurityCritical]
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public unsafe static extern void* DecodePointer(void* Ptr);

    /// <summary>
    /// Imported by name from the debug C runtime; returns the encoded form of a null pointer, which
    /// can be compared with stored encoded pointers without decoding them first.
    /// </summary>
    [DllImport("MSVCR100D.dll", CallingConvention = CallingConvention.Cdecl)]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public unsafe static extern void* _encoded_null();

    [DllImport("KERNEL32.dll")]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public unsafe static extern void* EncodePointer(void* Ptr);

    /// <summary>
    /// Installs the error-mode flags in p0 and returns the previous mode, so a caller can restore
    /// it afterwards.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint SetErrorMode(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CloseHandle(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* GetCurrentProcess();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetCurrentProcessId();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetCurrentThreadId();

    /// <summary>
    /// Win32 parameter order: file name, desired access, share mode, security attributes, creation
    /// disposition, flags and attributes, template handle. On failure the returned handle is
    /// INVALID_HANDLE_VALUE, all bits set, which is why handle checks below reject uint.MaxValue as
    /// well as 0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* CreateFileA(sbyte* p0, uint p1, uint p2, _SECURITY_ATTRIBUTES* p3, uint p4, uint p5, void* p6);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void GetLocalTime(_SYSTEMTIME* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern HINSTANCE__* LoadLibraryA(sbyte* p0);

    /// <summary>
    /// The @ prefix lets the C# keyword new serve as the identifier; p0 is the byte count, and
    /// memory obtained here is released through delete, as DeleteAnalyzer and ReleasePlayback do.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* @new(uint p0);

    /// <summary>
    /// ThisCall passes p0 as the object pointer; it must be the same storage earlier passed to
    /// ConstructMaintainState.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestructMaintainState(AFX_MAINTAIN_STATE2* p0);

    /// <summary>
    /// Carries no DllImport: MethodImplOptions.Unmanaged with PreserveSig marks a native body in
    /// the same image, called with its signature unchanged. The same holds for the other
    /// declarations below that carry only MethodImpl attributes.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern AFX_MODULE_STATE* AfxGetStaticModuleState();

    /// <summary>
    /// In MFC this switches the current module state to p1 for as long as the object at p0 lives;
    /// the matching destructor call restores the previous state, so every construct must be
    /// followed by DestructMaintainState on the same p0.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern AFX_MAINTAIN_STATE2* ConstructMaintainState(AFX_MAINTAIN_STATE2* p0, AFX_MODULE_STATE* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void delete(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void free(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte StringGetAt(cn* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int StringDelete(bl* p0, int p1, int p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int StringRemove(bl* p0, sbyte p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* StringLeft(bl* p0, bl* p1, int p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* StringMid(bl* p0, bl* p1, int p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void StringConcatenate(cn* p0, sbyte* p1, int p2, sbyte* p3, int p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* ConstructString(bl* p0, IAtlStringMgr* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern IAtlStringMgr* StringGetManager(bl* p0);

    /// <summary>
    /// Ends the calling thread with p0 as its exit code; code after the call on that thread does
    /// not run.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _endthreadex(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int sec_frame_write(BRIBENEX_INFO* p0, byte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int init_sec_backup(BRIBENEX_INFO* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int merge_sec_file(BRIBENEX_INFO* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint GetDriveTypeA(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FtpSetCurrentDirectory(CFtpConnection* p0, sbyte* p1);

    /// <summary>
    /// Follows the MFC order: server, user name, password, port as a 16-bit value, then the
    /// passive-mode flag; p0 is the session object used as this.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CFtpConnection* GetFtpConnection(CInternetSession* p0, sbyte* p1, sbyte* p2, sbyte* p3, ushort p4, int p5);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CInternetSession* ConstructInternetSession(CInternetSession* p0, sbyte* p1, uint p2, uint p3, sbyte* p4, sbyte* p5, uint p6);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ObjectFree(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* ObjectAlloc(uint p0);

    /// <summary>
    /// p1 becomes the thread's exit code; the thread stops without running its own cleanup.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int TerminateThread(void* p0, uint p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void PathRemoveBlanksA(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint WNetCancelConnection2A(sbyte* p0, uint p1, int p2);

    /// <summary>
    /// Win32 order: owner window, resource description, password, user name, flags, buffer for the
    /// access name, its size in and out, and a result flag.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint WNetUseConnectionA(HWND__* p0, _NETRESOURCEA* p1, sbyte* p2, sbyte* p3, uint p4, sbyte* p5, uint* p6, uint* p7);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLogicalDrives();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int atoi(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CopyFileA(sbyte* p0, sbyte* p1, int p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int ResetEvent(void* p0);

    /// <summary>
    /// The counter is in ticks whose rate comes from QueryPerformanceFrequency; e.g. 3,000,000
    /// ticks at a frequency of 1,000,000 is 3 seconds.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int QueryPerformanceCounter(_LARGE_INTEGER* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int QueryPerformanceFrequency(_LARGE_INTEGER* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void ArrayFree(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* ArrayAlloc(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* memmove(void* p0, void* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FileTimeToLocalFileTime(_FILETIME* p0, _FILETIME* p1);

    /// <summary>
    /// p2 is the origin: 0 from the start, 1 from the current position, 2 from the end; 0 is
    /// returned on success.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int fseek(_iobuf* p0, int p1, int p2);

    /// <summary>
    /// Returns the number of complete items read, which falls short of p2 at end of file or on
    /// error.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint fread(void* p0, uint p1, uint p2, _iobuf* p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int LocalFileTimeToFileTime(_FILETIME* p0, _FILETIME* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* strncpy(sbyte* p0, sbyte* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FlushFileBuffers(void* p0);

    /// <summary>
    /// Returns 0 on success; FlushFileBuffers above instead returns nonzero on success and works on
    /// a Win32 handle rather than a CRT stream.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int fflush(_iobuf* p0);

    /// <summary>
    /// Returns null when the file can't be opened; each non-null stream must later be passed to
    /// fclose.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern _iobuf* fopen(sbyte* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int fclose(_iobuf* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int SetThreadPriority(void* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void CoUninitialize();

    /// <summary>
    /// Each successful CoInitialize on a thread must be balanced by one CoUninitialize on that
    /// thread.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int CoInitialize(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int strncmp(sbyte* p0, sbyte* p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static extern bool TimeGetAsSystemTime(CTime* p0, _SYSTEMTIME* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* AssignString(bl* p0, bl* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetTickCount();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int _findclose(int p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _findnext32(int p0, _finddata32_t* p1);

    /// <summary>
    /// _findfirst32 returns a search handle or −1; _findnext32 returns 0 while entries remain, and
    /// every handle other than −1 must be closed with _findclose.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _findfirst32(sbyte* p0, _finddata32_t* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    /// <summary>
    /// p3 receives the byte count actually read; with p4 null the read completes before the call
    /// returns.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int ReadFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int SystemTimeToFileTime(_SYSTEMTIME* p0, _FILETIME* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* FindLastChar(sbyte* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* realloc(void* p0, uint p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* FindGetFilePath(CFileFind* p0, bl* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int StringCompare(bl* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int MoveFileA(sbyte* p0, sbyte* p1);

    /// <summary>
    /// Returns the low 32 bits of the size and writes the high 32 bits to *p1 only when p1 is not
    /// null; failure returns 0xFFFFFFFF.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint GetFileSize(void* p0, uint* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int SetEndOfFile(void* p0);

    /// <summary>
    /// p1 is the low part of the distance, p2 an optional high part that also receives the new high
    /// position, and p3 the move method.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint SetFilePointer(void* p0, int p1, int* p2, uint p3);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int SetFileAttributesA(sbyte* p0, uint p1);

    /// <summary>
    /// Returns INVALID_FILE_ATTRIBUTES, all bits set, when the path does not exist or can't be
    /// queried.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint GetFileAttributesA(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _mkdir(sbyte* p0);

    /// <summary>
    /// With mode 0 in p1 only existence is tested; 0 means accessible and −1 means not.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _access(sbyte* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FileTimeToSystemTime(_FILETIME* p0, _SYSTEMTIME* p1);

    /// <summary>
    /// Fills the structure that IsDaylightActive and ApplyDaylightBias read by byte offset.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint GetTimeZoneInformation(_TIME_ZONE_INFORMATION* p0);

    /// <summary>
    /// Points at the CRT _timezone value, the seconds from local time to UTC; it is refreshed only
    /// by _tzset.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int* __timezone();

    /// <summary>
    /// Normalises the fields of *p0 and returns the 32-bit time, or −1 when it can't be
    /// represented.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _mktime32(tm* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern tm* TimeGetLocalTm(CTime* p0, tm* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _tzset();

    /// <summary>
    /// These three overloads build a CTime in place at p0, following the MFC constructors: from a
    /// SYSTEMTIME plus a daylight flag, from a 64-bit time value, or from year, month, day, hour,
    /// minute and second plus a daylight flag.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CTime* ConstructTime(CTime* p0, _SYSTEMTIME* p1, int p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CTime* ConstructTime(CTime* p0, long p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CTime* ConstructTime(CTime* p0, int p1, int p2, int p3, int p4, int p5, int p6, int p7);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int RemoveDirectoryA(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestructFileFind(CFileFind* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _unlink(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _chmod(sbyte* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* ConstructString(bl* p0, bl* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* FindGetFileName(CFileFind* p0, bl* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FindIsDirectory(CFileFind* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FindIsDots(CFileFind* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FindNext(CFileFind* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int FindFile(CFileFind* p0, sbyte* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void FindClose(CFileFind* p0);

    /// <summary>
    /// A CFileFind built in place here must be finished with FindClose and torn down with
    /// DestructFileFind on the same pointer.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CFileFind* ConstructFileFind(CFileFind* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* LocalFree(void* p0);

    /// <summary>
    /// When the allocate-buffer flag is set in p0, p4 receives a pointer to a system-allocated
    /// buffer that must be released with LocalFree.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint FormatMessageA(uint p0, void* p1, uint p2, uint p3, sbyte* p4, uint p5, sbyte** p6);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern uint GetLastError();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int GetDiskFreeSpaceA(sbyte* p0, uint* p1, uint* p2, uint* p3, uint* p4);

    /// <summary>
    /// Every successful lock must be matched by UnlockCriticalSection on the same object, or other
    /// threads block forever.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int LockCriticalSection(CCriticalSection* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int UnlockCriticalSection(CCriticalSection* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern sbyte* StringGetString(cn* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _stricmp(sbyte* p0, sbyte* p1);

    /// <summary>
    /// Returns a pointer to a CRT-owned buffer that the next call overwrites; copy the fields
    /// before calling again.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern tm* _localtime32(int* p0);

    /// <summary>
    /// Seconds since 1970 UTC in 32 bits, also written to *p0 when p0 is not null.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int _time32(int* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int AfxAssertFailedLine(sbyte* p0, int p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* ConstructString(bl* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestructCriticalSection(CCriticalSection* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CCriticalSection* ConstructCriticalSection(CCriticalSection* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestructString(bl* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int StringGetLength(cn* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int SafeStringLength(sbyte* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* AssignString(bl* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern bl* ConstructString(bl* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int WriteFile(void* p0, void* p1, uint p2, uint* p3, _OVERLAPPED* p4);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint mbstowcs(char* p0, sbyte* p1, uint p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* calloc(uint p0, uint p1);

    /// <summary>
    /// Waits at most p1 milliseconds; returns 0 when the object is signalled or WAIT_TIMEOUT when
    /// the limit passes. The stop routines below ignore which one happened.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern uint WaitForSingleObject(void* p0, uint p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int SetEvent(void* p0);

    /// <summary>
    /// p1 selects manual reset, p2 the initial state and p3 the name; InitPlayback passes 0, 0 and
    /// null, giving an unnamed auto-reset event that starts unsignalled and resets after releasing
    /// one waiter.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* CreateEventA(_SECURITY_ATTRIBUTES* p0, int p1, int p2, sbyte* p3);

    /// <summary>
    /// Returns null when the block can't be allocated; callers below store the result without
    /// converting that case to anything else.
    /// </summary>
    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* malloc(uint p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int AfxInitHelper(int p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int AfxDllCanUnloadNow();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int AfxDllGetClassObject(_GUID* p0, _GUID* p1, void** p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int AppInitHelper();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DestructWinApp(CWinApp* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.ThisCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern CWinApp* ConstructWinApp(CWinApp* p0, sbyte* p1);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void DeleteCriticalSection(_RTL_CRITICAL_SECTION* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void AtlTraceVA(uint p0, sbyte* p1, int p2, uint p3, uint p4, sbyte* p5, sbyte* p6);

    /// <summary>
    /// p1 is the DLL notification reason; this file passes 1, DLL_PROCESS_ATTACH, and 0,
    /// DLL_PROCESS_DETACH.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int InternalDllMain(HINSTANCE__* p0, uint p1, void* p2);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int AfxIsModuleDll();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.StdCall)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern HINSTANCE__* AfxGetInstanceHandleHelper();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int RawDllMain(HINSTANCE__* p0, uint p1, void* p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern void* _getFiberPtrId();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _amsg_exit(int p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void __security_init_cookie();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal unsafe static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    /// <summary>
    /// Reinstalls PreviousExceptionFilter as the process-wide unhandled-exception filter; the
    /// filter that SetUnhandledExceptionFilter hands back is discarded, and the result is 1 on
    /// every call.
    /// </summary>
    internal unsafe static int RestoreExceptionFilter()
    {
        SetUnhandledExceptionFilter(PreviousExceptionFilter);
        return 1;
    }

    /// <summary>
    /// The analyzer's file handle is always closed, and bit 0 of i decides whether the object's
    /// memory is released as well. With i = 1 or 3 the storage goes to delete; with i = 0 or 2 only
    /// the handle is closed. h is returned either way, so after a call with bit 0 set the caller
    /// holds a pointer to released memory and must not dereference it.
    /// </summary>
    internal unsafe static void* DeleteAnalyzer(CAnalyzer* h, uint i)
    {
        CloseAnalyzer(h);
        if ((i & 1u) != 0)
        {
            delete((void*)h);
        }
        return h;
    }

    /// <summary>
    /// A null recorder is ignored; otherwise slot 28 of the recorder is set to 1 through
    /// EnableIscsiRecordDrive.
    /// </summary>
    internal unsafe static void rec_SetISCSIRecordDrive(void* pRecorder)
    {
        if (pRecorder != null)
        {
            EnableIscsiRecordDrive((CRecorder*)pRecorder);
        }
    }

    /// <summary>
    /// Returns 0 on every call and touches no state.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Writes the starting value of individual 4-byte slots. Slots later tested by ReleasePlayback
    /// (22, 36, 37, 38, 18969, 20611, 20612) start as 0 or a fresh resource: slot 22 gets a
    /// 2496-byte malloc block, slot 20611 an unnamed auto-reset event, and the worker handle slot
    /// 20612 and run flag 20610 get 0. A failed malloc or CreateEventA leaves 0, which
    /// ReleasePlayback's zero checks skip. Byte offset 120 is the low byte of slot 30, so only that
    /// byte becomes −1. Pointers and handles are held in int slots, so the layout relies on 4-byte
    /// pointers.
    /// </summary>
    internal unsafe static CPlayback* InitPlayback(CPlayback* h)
    {
        *((int*)h) = 0;
        *((int*)h + 1) = 0;
        *((int*)h + 2) = 0;
        *((int*)h + 15) = 0;
        *((int*)h + 16) = 0;
        *((int*)h + 17) = 0;
        *((int*)h + 18) = 0;
        *((int*)h + 19) = 0;
        *((int*)h + 20) = 24;
        *((int*)h + 21) = 0;
        *((int*)h + 22) = (int)malloc(2496);
        *((int*)h + 27) = -1;
        *((int*)h + 28) = -1;
        *((int*)h + 29) = -1;
        *((sbyte*)h + 120) = -1;
        *((int*)h + 31) = -1;
        *((int*)h + 32) = -1;
        *((int*)h + 33) = -1;
        *((int*)h + 34) = 0;
        *((int*)h + 35) = 0;
        *((int*)h + 36) = 0;
        *((int*)h + 37) = 0;
        *((int*)h + 38) = 0;
        *((int*)h + 18947) = 0;
        *((int*)h + 18948) = 0;
        *((int*)h + 18949) = -1;
        *((int*)h + 18950) = 1;
        *((int*)h + 18951) = 0;
        *((int*)h + 18952) = 0;
        *((int*)h + 18953) = 0;
        *((int*)h + 18954) = -1;
        *((int*)h + 18955) = -1;
        *((int*)h + 18956) = 0;
        *((int*)h + 18957) = 0;
        *((int*)h + 18958) = 0;
        *((int*)h + 18959) = -1;
        *((int*)h + 18960) = 0;
        *((int*)h + 18961) = 0;
        *((int*)h + 18962) = 0;
        *((int*)h + 18963) = -1;
        *((int*)h + 18964) = 0;
        *((int*)h + 18965) = 0;
        *((int*)h + 18966) = 0;
        *((int*)h + 18967) = -1;
        *((int*)h + 18968) = 0;
        *((int*)h + 18969) = 0;
        *((int*)h + 18970) = 0;
        *((int*)h + 19966) = 0;
        *((int*)h + 19967) = -1;
        *((int*)h + 20608) = 0;
        *((int*)h + 20609) = 0;
        *((int*)h + 20610) = 0;
        *((int*)h + 20611) = (int)CreateEventA(null, 0, 0, null);
        *((int*)h + 20612) = 0;
        *((int*)h + 20613) = 0;
        *((int*)h + 20614) = -1;
        // Returns the same pointer so construction can be used directly in an assignment.
        return h;
    }

    /// <summary>
    /// Tears down an object built by InitPlayback: first joins the worker whose handle is in slot
    /// 20612, then closes the event and releases every buffer whose slot is nonzero. Slots 20611,
    /// 22, 36, 37, 38 and 18969 are not reset after release, so a second call on the same object
    /// would release them again; call it once per InitPlayback.
    /// </summary>
    internal unsafe static void ReleasePlayback(CPlayback* h)
    {
        *((int*)h + 20610) = 0;
        // The run flag in slot 20610 is cleared before the worker is woken, so it already reads 0
        // when the signal arrives. The join is skipped when no worker handle was stored.
        if (*((int*)h + 20612) != 0)
        {
            uint num = (uint)(*((int*)h + 20611));
            if (num != 0)
            {
                // Wakes the worker if it is blocked on the event; the zero check keeps a failed
                // CreateEventA from being passed to SetEvent.
                SetEvent((void*)num);
            }
            // The wait is capped at 4000 ms; after a timeout the handle is still closed and
            // zeroed, so release never blocks longer than that on a worker that doesn't exit.
            WaitForSingleObject((void*)(*((int*)h + 20612)), 4000);
            CloseHandle((void*)(*((int*)h + 20612)));
            *((int*)h + 20612) = 0;
        }
        // The event is closed only after the worker has been signalled and joined, because that
        // path still needs it.
        uint num2 = (uint)(*((int*)h + 20611));
        if (num2 != 0)
        {
            CloseHandle((void*)num2);
        }
        // The 2496-byte block allocated by InitPlayback; a zero slot means that malloc failed.
        uint num3 = (uint)(*((int*)h + 22));
        if (num3 != 0)
        {
            free((void*)num3);
        }
        // Slot 38 holds an analyzer owned by the playback object: its file handle is closed, then
        // its memory goes to delete, the same effect as DeleteAnalyzer with bit 0 set.
        uint num4 = (uint)(*((int*)h + 38));
        if (num4 != 0)
        {
            CAnalyzer* ptr = (CAnalyzer*)num4;
            CloseAnalyzer(ptr);
            delete((void*)ptr);
        }
        // Slots 18969, 36 and 37 start at 0 in InitPlayback and are freed only if something later
        // stored a malloc pointer in them.
        uint num5 = (uint)(*((int*)h + 18969));
        if (num5 != 0)
        {
            free((void*)num5);
        }
        uint num6 = (uint)(*((int*)h + 36));
        if (num6 != 0)
        {
            free((void*)num6);
        }
        uint num7 = (uint)(*((int*)h + 37));
        if (num7 != 0)
        {
            free((void*)num7);
        }
    }

    /// <summary>
    /// Elapsed ticks between two 32-bit tick counts. When nCur is not behind nPre the plain
    /// difference is returned, e.g. 1000 and 1500 give 500. When the counter has wrapped, the
    /// unsigned subtraction wraps too and one more is taken off: nPre = 4294967280 and nCur = 16
    /// give 16 − 4294967280 = 32 modulo 2^32, minus 1, so 31.
    /// </summary>
    internal static uint TickElapsed(uint nPre, uint nCur)
    {
        if (nCur >= nPre)
        {
            return nCur - nPre;
        }
        return nCur - nPre - 1;
    }

    /// <summary>
    /// Orders records by the text starting at byte 65 of each, ignoring ASCII case through
    /// _stricmp; both strings must be null-terminated inside their records.
    /// </summary>
    internal unsafe static int CompareEntryNames(void* arg1, void* arg2)
    {
        return _stricmp((sbyte*)arg1 + 65, (sbyte*)arg2 + 65);
    }

    /// <summary>
    /// Turns a one-byte type code into a flag bit. Each of the 15 recognised codes yields a
    /// different power of two, so results for several codes can be ORed into one mask and tested
    /// separately; any other code, including 0, yields 0. Examples: 3 gives 4, 17 gives 16, 67
    /// gives 65536. The recognised codes are sparse (1 to 4, 17 to 19, 65 and 67 to 73), so 5 and
    /// 66 both fall through to 0.
    /// </summary>
    internal static uint vnp2xns_CodecType(byte vnp)
    {
        if (vnp == 1)
        {
            return 1;
        }
        if (vnp == 2)
        {
            return 2;
        }
        if (vnp == 3)
        {
            return 4;
        }
        if (vnp == 4)
        {
            return 8;
        }
        if (vnp == 17)
        {
            return 16;
        }
        if (vnp == 18)
        {
            return 32;
        }
        if (vnp == 19)
        {
            return 64;
        }
        if (vnp == 65)
        {
            return 262144;
        }
        if (vnp == 67)
        {
            return 65536;
        }
        if (vnp == 68)
        {
            return 268435456;
        }
        if (vnp == 69)
        {
            return 2097152;
        }
        if (vnp == 70)
        {
            return 131072;
        }
        if (vnp == 71)
        {
            return 524288;
        }
        if (vnp == 72)
        {
            return 1048576;
        }
        // The last code is handled through result rather than a direct return: 73 gives 134217728
        // and every unmatched code gives 0.
        uint result;
        if (vnp != 73)
        {
            result = 0;
        }
        else
        {
            result = 134217728;
        }
        return result;
    }

    /// <summary>
    /// Returns the current value of ry with no synchronisation around the read.
    /// </summary>
    internal static int GetOpenFileCount()
    {
        return ry;
    }

    /// <summary>
    /// Reads a Win32 TIME_ZONE_INFORMATION by byte offset: 70 to 76 are the month, day of week, day
    /// and hour of StandardDate, 154 to 160 the same fields of DaylightDate, and 168 is
    /// DaylightBias. When both transition dates agree in all four fields the zone has no daylight
    /// switch and 0 is returned; otherwise the result is 1 only if DaylightBias is nonzero, so
    /// distinct dates with a zero bias also give 0.
    /// </summary>
    internal unsafe static int IsDaylightActive(_TIME_ZONE_INFORMATION* tz)
    {
        return (((*(ushort*)((byte*)tz + 154) == *(ushort*)((byte*)tz + 70)) && (*(ushort*)((byte*)tz + 156) == *(ushort*)((byte*)tz + 72))) && ((*(ushort*)((byte*)tz + 158) == *(ushort*)((byte*)tz + 74)) && (*(ushort*)((byte*)tz + 160) == *(ushort*)((byte*)tz + 76)))) ? 0 : ((*(uint*)((byte*)tz + 168) != 0) ? 1 : 0);
    }

    /// <summary>
    /// Removes the daylight shift from a second count when aao reports true: DaylightBias is in
    /// minutes, so multiplying by 60 gives seconds. With a bias of −60 the result is utc + 3600;
    /// when aao is false, utc comes back unchanged.
    /// </summary>
    internal unsafe static int ApplyDaylightBias(int utc, _TIME_ZONE_INFORMATION* tz)
    {
        return utc - (aao(utc, tz) ? 1 : 0) * *(int*)((byte*)tz + 168) * 60;
    }

    /// <summary>
    /// _tzset runs first so __timezone reflects the current TZ setting. Subtracting _timezone
    /// (seconds, UTC minus local) turns a UTC count into local seconds: for a zone at UTC+9
    /// _timezone is −32400, so t grows by 32400 before aaq receives it. No daylight bias is applied
    /// on this path.
    /// </summary>
    internal unsafe static void UtcToLocalSystemTime(int t, _SYSTEMTIME* pST)
    {
        _tzset();
        int* val = __timezone();
        aaq(t - *val, pST);
    }

    /// <summary>
    /// Same _tzset refresh, then the raw _timezone value in seconds, e.g. −32400 for UTC+9.
    /// </summary>
    internal unsafe static int GetTimezoneOffset()
    {
        _tzset();
        return *__timezone();
    }

    /// <summary>
    /// Orders records by their first int, largest first: arg2 − arg1 is negative when arg1 is
    /// larger, e.g. keys 9 and 5 give −4, so 9 sorts ahead. The subtraction gives a correct sign
    /// only while the key difference fits in an int.
    /// </summary>
    internal unsafe static int CompareDescending(void* arg1, void* arg2)
    {
        return *((int*)arg2) - *((int*)arg1);
    }

    /// <summary>
    /// Orders records by the fourth int (byte offset 12), smallest first: keys 7 and 3 give 4, so
    /// the record holding 3 comes first; the same int range limit applies to the difference.
    /// </summary>
    internal unsafe static int CompareByKeyAscending(void* arg1, void* arg2)
    {
        return *((int*)arg1 + 3) - *((int*)arg2 + 3);
    }

    /// <summary>
    /// Case-insensitive order of strings starting at each record's first byte.
    /// </summary>
    internal unsafe static int CompareNames(void* arg1, void* arg2)
    {
        return _stricmp((sbyte*)arg1, (sbyte*)arg2);
    }

    /// <summary>
    /// Strings at byte 32 decide the order, and only when they match ignoring case do the strings
    /// at byte 0 break the tie, so records group by the byte-32 text and sort by the byte-0 text
    /// inside each group.
    /// </summary>
    internal unsafe static int CompareByFolderAndName(void* arg1, void* arg2)
    {
        int num = _stricmp((sbyte*)arg1 + 32, (sbyte*)arg2 + 32);
        if (num == 0)
        {
            num = _stricmp((sbyte*)arg1, (sbyte*)arg2);
        }
        return num;
    }

    /// <summary>
    /// Thread entry taking the recorder as its parameter. g_bIsMainWare, set through
    /// SetStorageMode, selects adv when nonzero and adx otherwise; the choice is made once when the
    /// thread starts, so a later mode change doesn't redirect a running thread. The exit code is
    /// always 0.
    /// </summary>
    internal unsafe static uint RecordThreadProc(void* param)
    {
        if (g_bIsMainWare != 0)
        {
            adv((CRecorder*)param);
        }
        else
        {
            adx((CRecorder*)param);
        }
        return 0;
    }

    /// <summary>
    /// Passes all four arguments unchanged to ReserveCameraDataRemoval.
    /// </summary>
    internal unsafe static void RemoveCameraDataByThread(CRecorder* pRecorder, sbyte* btOID, int tDateTime, int nDirection)
    {
        ReserveCameraDataRemoval(pRecorder, btOID, tDateTime, nDirection);
    }

    /// <summary>
    /// Any nonzero argument becomes 1, so g_bIsMainWare holds only 0 or 1; e.g. −5 stores 1.
    /// RecordThreadProc reads it when a record thread starts.
    /// </summary>
    internal static void SetStorageMode(int bIsMainWare)
    {
        int result;
        if (bIsMainWare == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        g_bIsMainWare = result;
    }

    /// <summary>
    /// Stores the option as given; no range check happens here.
    /// </summary>
    internal static void SetSystemConfig(int nOverwriteOption)
    {
        g_nOverwriteOption = nOverwriteOption;
    }

    /// <summary>
    /// Clears only the first int of the block and leaves the rest and the memory itself in place; a
    /// null pointer is ignored.
    /// </summary>
    internal unsafe static void DeleteHoliday(void* p)
    {
        if (p != null)
        {
            *((int*)p) = 0;
        }
    }

    /// <summary>
    /// Writes the three IDs into int slots 0 to 2; GetRecorderIds reads them back together with
    /// slot 6, which this routine does not set.
    /// </summary>
    internal unsafe static void SetRecorderIds(CRecorder* h, uint dwUID, uint dwPID, uint dwRecUID)
    {
        *((int*)h) = (int)dwUID;
        *((int*)h + 1) = (int)dwPID;
        *((int*)h + 2) = (int)dwRecUID;
    }

    /// <summary>
    /// Thread entry that runs adh on the recorder passed as its parameter and exits with code 0.
    /// </summary>
    internal unsafe static uint CacheCheckProc(void* param)
    {
        adh((CRecorder*)param);
        return 0;
    }

    /// <summary>
    /// Copies slots 0, 1, 2 and 6 out through the four pointers, none of which may be null.
    /// </summary>
    internal unsafe static void GetRecorderIds(CRecorder* h, uint* dwUID, uint* dwPID, uint* dwRecUID, uint* dwMID)
    {
        *((uint*)dwUID) = (uint)(*((int*)h));
        *((uint*)dwPID) = (uint)(*((int*)h + 1));
        *((uint*)dwRecUID) = (uint)(*((int*)h + 2));
        *((uint*)dwMID) = (uint)(*((int*)h + 6));
    }

    /// <summary>
    /// Each time goes to its own 8-byte slot, long slots 29901 to 29910 in parameter order with pre
    /// before post, after scaling by 10,000,000: 5 becomes 50,000,000. The L suffix makes the
    /// multiply 64-bit, so 300 gives 3,000,000,000 without int overflow. Negative inputs are stored
    /// scaled and negative.
    /// </summary>
    internal unsafe static void SetPrePostRecordTimes(CRecorder* h, int nMotionPreRecTime, int nMotionPostRecTime, int nAlarmPreRecTime, int nAlarmPostRecTime, int nVlossPreRecTime, int nVlossPostRecTime, int nIvPreRecTime, int nIvPostRecTime, int m_nAudioPreRecTime, int m_nAudioPostRecTime)
    {
        *((long*)h + 29901) = nMotionPreRecTime * 10000000L;
        *((long*)h + 29902) = nMotionPostRecTime * 10000000L;
        *((long*)h + 29903) = nAlarmPreRecTime * 10000000L;
        *((long*)h + 29904) = nAlarmPostRecTime * 10000000L;
        *((long*)h + 29905) = nVlossPreRecTime * 10000000L;
        *((long*)h + 29906) = nVlossPostRecTime * 10000000L;
        *((long*)h + 29907) = nIvPreRecTime * 10000000L;
        *((long*)h + 29908) = nIvPostRecTime * 10000000L;
        *((long*)h + 29909) = m_nAudioPreRecTime * 10000000L;
        *((long*)h + 29910) = m_nAudioPostRecTime * 10000000L;
    }

    /// <summary>
    /// Stores the four values in int slots 59862 to 59865 in parameter order, without validation.
    /// </summary>
    internal unsafe static void SetRecordFrameRates(CRecorder* h, int nNormalRecFrameType, int nNormalRecFPS, int nEventRecFrameType, int nEventRecFPS)
    {
        *((int*)h + 59862) = nNormalRecFrameType;
        *((int*)h + 59863) = nNormalRecFPS;
        *((int*)h + 59864) = nEventRecFrameType;
        *((int*)h + 59865) = nEventRecFPS;
    }

    /// <summary>
    /// Sets int slot 28, the flag SetRecordDriveMask inspects and may clear again.
    /// </summary>
    internal unsafe static void EnableIscsiRecordDrive(CRecorder* h)
    {
        *((int*)h + 28) = 1;
    }

    /// <summary>
    /// When slot 28 is set, the int at byte 10664 is masked with −9, which keeps every bit except
    /// the one worth 8: a value of 0 or 8 leaves the flag alone, while 9 or 16 calls
    /// NotifyRecordEvent with the recorder ID from slot 0 and clears slot 28.
    /// </summary>
    internal unsafe static void SetRecordDriveMask(CRecorder* h, uint dwDriveMask)
    {
        if (*((int*)h + 28) != 0)
        {
            int num = *(int*)((byte*)h + 10664);
            if ((num & -9) != 0)
            {
                NotifyRecordEvent((uint)(*((int*)h)), 36, 5, 0, true, 0, 0);
                *((int*)h + 28) = 0;
            }
        }
        // A mask different from the one in slot 27 raises the change flag in slot 29, which this
        // routine never lowers; the new mask is then stored whether or not it changed.
        if (*((int*)h + 27) != (int)dwDriveMask)
        {
            *((int*)h + 29) = 1;
        }
        *((int*)h + 27) = (int)dwDriveMask;
        // A zero mask combined with a nonzero int at byte 10580 calls acz(h, 0, 1, 1); a nonzero
        // mask ends the routine here.
        if (dwDriveMask == 0)
        {
            if (*(int*)((byte*)h + 10580) != 0)
            {
                acz(h, 0, 1, 1);
            }
        }
    }

    internal unsafe static void SetRecordDrives(CRecorder* h, sbyte* szDrives, int nDriveCount)
    {
    }

    /// <summary>
    /// Forwards to ReserveMediaCall with 1 as the second argument.
    /// </summary>
    internal unsafe static void ReserveMedia(CRecorder* h)
    {
        ReserveMediaCall(h, 1);
    }

    /// <summary>
    /// Raises int slot 2668; this routine never lowers it.
    /// </summary>
    internal unsafe static void SetRecordRequestFlag(CRecorder* h)
    {
        *((int*)h + 2668) = 1;
    }

    /// <summary>
    /// The run flag in slot 2649 is cleared before the join on the thread handle in slot 2652.
    /// </summary>
    internal unsafe static void StopWriteThread(CRecorder* h)
    {
        *((int*)h + 2649) = 0;
        uint num = (uint)(*((int*)h + 2652));
        if (num != 0)
        {
            // Waits at most 10000 ms; on timeout the handle is still closed and the slot zeroed,
            // so a second call skips this block.
            WaitForSingleObject((void*)num, 10000);
            CloseHandle((void*)(*((int*)h + 2652)));
            *((int*)h + 2652) = 0;
        }
    }

    /// <summary>
    /// Looks a name up in a cache index: pCachedEntries holds byte offsets into pCachedData, and
    /// entries are scanned from last to first, comparing at most 13 characters case-sensitively.
    /// The highest matching index wins: with a count of 3 and matches at indexes 1 and 2, 2 is
    /// returned. A count of 0 or less, or no match, gives −1.
    /// </summary>
    internal unsafe static int SearchCacheFile(sbyte* szFileName, sbyte* pCachedData, int* pCachedEntries, int nCacheFileCount)
    {
        int result = nCacheFileCount - 1;
        while (result >= 0)
        {
            // strncmp stops at the first null in either string, so names shorter than 13
            // characters must match up to their terminator.
            if (strncmp(szFileName, pCachedData + pCachedEntries[result], 13) == 0)
            {
                return result;
            }
            result--;
        }
        return -1;
    }

    /// <summary>
    /// True only when slot 2671 holds a value other than 0 or INVALID_HANDLE_VALUE (uint.MaxValue),
    /// the two values that mean no open file.
    /// </summary>
    internal unsafe static bool HasWriteHandle(CRecorder* h)
    {
        uint num = (uint)(*((int*)h + 2671));
        return num != 0 && num != uint.MaxValue;
    }

    /// <summary>
    /// Same case-insensitive comparison as CompareNames, on strings at the start of each record.
    /// </summary>
    internal unsafe static int CompareLiveNames(void* arg1, void* arg2)
    {
        return _stricmp((sbyte*)arg1, (sbyte*)arg2);
    }

    /// <summary>
    /// Same stop sequence as StopWriteThread, with the run flag in slot 59893, the handle in slot
    /// 59896 and a 5000 ms cap on the wait.
    /// </summary>
    internal unsafe static void StopCacheCheckThread(CRecorder* h)
    {
        *((int*)h + 59893) = 0;
        uint num = (uint)(*((int*)h + 59896));
        if (num != 0)
        {
            WaitForSingleObject((void*)num, 5000);
            CloseHandle((void*)(*((int*)h + 59896)));
            *((int*)h + 59896) = 0;
        }
    }

    /// <summary>
    /// Raises slot 59891; nothing here waits for the check or lowers the flag.
    /// </summary>
    internal unsafe static void RequestCacheCheck(CRecorder* h)
    {
        *((int*)h + 59891) = 1;
    }

    /// <summary>
    /// Searches the first 48 positions of the stream for the byte pair 255, 216. Position 0 is
    /// tested first, then 1 to 47; the first hit stores its index in *pnOffset when pnOffset isn't
    /// null and returns 1. Because position 47 also reads byte 48, the stream must hold at least 49
    /// bytes. Example: a pair at bytes 5 and 6 gives offset 5 and 1; no pair gives 0 and leaves
    /// *pnOffset untouched.
    /// </summary>
    internal unsafe static int IsStillCut(byte* pStream, int* pnOffset)
    {
        if (*pStream == 255 && *(pStream + 1) == 216)
        {
            if (pnOffset != null)
            {
                *((int*)pnOffset) = 0;
            }
            return 1;
        }
        for (int i = 1; i < 48; i++)
        {
            if (*(pStream + i) == 255 && *((pStream + i) + 1) == 216)
            {
                if (pnOffset != null)
                {
                    *((int*)pnOffset) = i;
                }
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Stores the current tick count in slot 417. GetTickCount returns 0 once per wrap of its
    /// 32-bit counter, and that case is stored as 1, so the slot is nonzero after every stamp.
    /// </summary>
    internal unsafe static void StampLastTick(CRecorder* h)
    {
        uint tickCount = GetTickCount();
        *((uint*)h + 417) = tickCount;
        if (tickCount == 0)
        {
            *((int*)h + 417) = 1;
        }
    }

    /// <summary>
    /// Clears slot 59871, the flag EnableMediaWrite sets as its last step.
    /// </summary>
    internal unsafe static void DisableMediaWrite(CRecorder* h)
    {
        *((int*)h + 59871) = 0;
    }

    /// <summary>
    /// Resets slots 144 and 145 and, when bSuspend is true, stamps the tick count into slot 415 and
    /// sets slot 416 to 1. Slot 59871 is written after all of those, so in program order the other
    /// slots are already set when it becomes 1.
    /// </summary>
    internal unsafe static void EnableMediaWrite(CRecorder* h, bool bSuspend)
    {
        *((int*)h + 145) = 0;
        *((int*)h + 144) = 0;
        if (bSuspend)
        {
            *((int*)h + 415) = (int)GetTickCount();
            *((int*)h + 416) = 1;
        }
        *((int*)h + 59871) = 1;
    }

    /// <summary>
    /// Reads a SYSTEMTIME by ushort index: 0 year, 1 month, 3 day, 4 hour, 5 minute, 6 second; the
    /// day of week at index 2 and milliseconds at index 7 are not checked. Years must be 1980 to
    /// 2037, months 1 to 12, days 1 to 31 without regard to the month, so day 31 of month 2 passes;
    /// hours must be below 24, minutes and seconds below 60. Year 2038 returns 0.
    /// </summary>
    internal unsafe static int IsValidSystemTime(_SYSTEMTIME* pST)
    {
        ushort num = *((ushort*)pST);
        if (num >= 1980 && num < 2038)
        {
            ushort num2 = *((ushort*)pST + 1);
            if (num2 >= 1 && num2 <= 12)
            {
                ushort num3 = *((ushort*)pST + 3);
                if (num3 >= 1 && num3 <= 31)
                {
                    if (*((ushort*)pST + 4) < 24)
                    {
                        if (*((ushort*)pST + 5) < 60)
                        {
                            return (*((ushort*)pST + 6) < 60) ? 1 : 0;
                        }
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Re-maps notification bits: 1 becomes 2, 2 becomes 4, 4 becomes 1, while 8, 16, 16384 and
    /// 32768 keep their values. Any of 128 to 8192 collapses into a single 128 bit, and 32 and 64
    /// are dropped. Example: 0x0101, that is 1 plus 256, gives 2 | 128 = 130. h is not read.
    /// </summary>
    internal unsafe static uint ConvertNotifyEvent(CRecorder* h, uint dwNotifyEvent)
    {
        uint num = 0;
        if ((dwNotifyEvent & 1) != 0)
        {
            num = 2;
        }
        if ((dwNotifyEvent & 2) != 0)
        {
            num |= 4;
        }
        if ((dwNotifyEvent & 32768) != 0)
        {
            num |= 32768;
        }
        if ((dwNotifyEvent & 4) != 0)
        {
            num |= 1;
        }
        // Seven input bits, 128 through 8192, share one output bit, so which of them was set can't
        // be recovered from the result.
        if (((((dwNotifyEvent & 128) != 0) || ((dwNotifyEvent & 256) != 0)) || ((dwNotifyEvent & 512) != 0)) || ((((dwNotifyEvent & 1024) != 0) || ((dwNotifyEvent & 2048) != 0)) || ((dwNotifyEvent & 4096) != 0) || ((dwNotifyEvent & 8192) != 0)))
        {
            num |= 128;
        }
        if ((dwNotifyEvent & 16) != 0)
        {
            num |= 16;
        }
        if ((dwNotifyEvent & 8) != 0)
        {
            num |= 8;
        }
        if ((dwNotifyEvent & 16384) != 0)
        {
            num |= 16384;
        }
        return num;
    }

    /// <summary>
    /// Forwards the event to adz unchanged.
    /// </summary>
    internal unsafe static void ApplyRecordEvent(CRecorder* h, ushort wRecEvent)
    {
        adz(h, wRecEvent);
    }

    /// <summary>
    /// Trims a singly linked list of _gop_buffer nodes whose head pointer is int slot 1155 of the
    /// recorder and whose end marker is the address h + 4624. A node with a buffer and a value
    /// above 1 in slot 15 is shrunk to its used size (slot 336) plus 64 bytes, and a node without a
    /// buffer is unlinked and freed. Reclaimed bytes are summed, and a nonzero dwReduceSize stops
    /// the walk once the sum reaches it; 0 walks the whole list. nCase is not read.
    /// </summary>
    internal unsafe static void ReduceGopBuffers(CRecorder* h, int nCase, uint dwReduceSize)
    {
        _gop_buffer* ptr = (_gop_buffer*)(*((int*)h + 1155));
        uint num = 0;
        // The list ends when a link equals h + 4624, an address inside the recorder, rather than
        // null.
        CRecorder* ptr2 = (CRecorder*)((byte*)h + 4624);
        // ptr3 tracks the node before ptr. It starts at h + 1672 because 1672 + 2948 = 4620, the
        // byte offset of slot 1155, so the next field (byte 2948, int slot 737) of this pseudo
        // node is the list head, and removing the first node uses the same code as any other.
        _gop_buffer* ptr3 = (_gop_buffer*)((byte*)h + 1672);
        // An empty list has its head equal to the end marker and is left alone.
        if (ptr != ptr2)
        {
            _gop_buffer* ptr4;
            do
            {
                // Slot 12 is read before any shrink, so num2 keeps the old capacity for the
                // reclaimed total further down.
                uint num2 = (uint)(*((int*)ptr + 12));
                uint num3 = (uint)(*((int*)ptr + 14));
                // Slot 15 becomes 1 after a shrink, so a node is shrunk at most once until
                // something raises that slot again.
                if (num3 != 0 && *((int*)ptr + 15) > 1)
                {
                    uint num4 = (uint)(*((int*)ptr + 336));
                    // Shrinks only when there are more than 64 bytes of slack: capacity 10000 with
                    // 2000 used becomes 2064, slot 13 takes the used size, and realloc keeps the
                    // first 2064 bytes in the smaller block.
                    if (num2 > num4 + 64)
                    {
                        *((int*)ptr + 12) = (int)num4 + 64;
                        *((int*)ptr + 13) = (int)num4;
                        *((int*)ptr + 14) = (int)realloc((void*)num3, num4 + 64);
                        *((int*)ptr + 15) = 1;
                    }
                }
                // A node whose slot 14 is 0 holds no buffer and is removed from the list.
                if (*((int*)ptr + 14) == 0)
                {
                    // ptr4 is the previous node's next field; copying this node's next (slot 737)
                    // into it unlinks the node before it is freed.
                    ptr4 = (_gop_buffer*)((byte*)ptr3 + 2948);
                    *((int*)ptr4) = *((int*)ptr + 737);
                    // The next node is read back through ptr4, not from the freed node, and ptr3
                    // stays on the same previous node.
                    free(ptr);
                    ptr = (_gop_buffer*)(*((int*)ptr4));
                }
                else
                {
                    // num2 is the old capacity and num5 the new one, so their difference is what
                    // this node gave back: in the example 10000 − 2064 = 7936. Nodes that weren't
                    // shrunk add 0.
                    uint num5 = (uint)(*((int*)ptr + 12));
                    if (num2 > num5)
                    {
                        num = num2 - num5 + num;
                    }
                    // With dwReduceSize 5000 the 7936 from the example ends the walk at this node;
                    // a dwReduceSize of 0 never stops early.
                    if (dwReduceSize > 0 && num >= dwReduceSize)
                    {
                        break;
                    }
                    // The current node becomes the previous one and slot 737 supplies the next.
                    ptr3 = ptr;
                    ptr = (_gop_buffer*)(*((int*)ptr + 737));
                }
            }
            while (ptr != ptr2);
        }
    }

    /// <summary>
    /// Replaces the write cache when g_nWriteCacheAlloc differs from the size in slot 59859 and is
    /// at least 3,145,728 bytes (3 × 1024 × 1024). The new block is allocated before the old one in
    /// slot 59858 is freed, and the old contents are not copied. A smaller target or a failed
    /// malloc keeps the current cache and size unchanged, so the call can simply be repeated later.
    /// </summary>
    internal unsafe static void ResizeWriteCache(CRecorder* h)
    {
        if (*((int*)h + 59859) != g_nWriteCacheAlloc)
        {
            int num = g_nWriteCacheAlloc;
            if (num >= 3145728)
            {
                void* ptr = malloc((uint)num);
                if (ptr != null)
                {
                    free((void*)(*((int*)h + 59858)));
                    *((int*)h + 59858) = (int)ptr;
                    *((int*)h + 59859) = num;
                }
            }
        }
    }

    /// <summary>
    /// Maps record event bits to a type mask whose outputs overlap: bit 1 gives 36 and bit 2 gives
    /// 34, both containing 32, 4 gives 40, and 0x8000 gives 2097184, which also includes 32. Any of
    /// 0x20 and 0x100 to 0x2000 adds 256. Example: 3 gives 36 | 34 = 38.
    /// </summary>
    internal static int ConvertRecordEvent(ushort @event)
    {
        int num = 0;
        if ((@event & 1) != 0)
        {
            num = 36;
        }
        if ((@event & 2) != 0)
        {
            num |= 34;
        }
        if ((@event & 0x8000) != 0)
        {
            num |= 2097184;
        }
        if ((@event & 4) != 0)
        {
            num |= 40;
        }
        if ((@event & 8) != 0)
        {
            num |= 16;
        }
        if ((@event & 0x10) != 0)
        {
            num |= 32;
        }
        if ((((@event & 0x20) != 0) || ((@event & 0x100) != 0)) || (((@event & 0x200) != 0) || ((@event & 0x400) != 0)) || ((@event & 0x800) != 0) || ((@event & 0x1000) != 0) || ((@event & 0x2000) != 0))
        {
            num |= 256;
        }
        // Input with no recognised bit, such as 0, 0x40 or 0x80, falls back to 32, so the result
        // is never 0.
        if (num == 0)
        {
            num = 32;
        }
        return num;
    }

    /// <summary>
    /// Closes the file handle in int slot 65 when it is neither 0 nor INVALID_HANDLE_VALUE. The
    /// slot is not reset here, so IsAnalyzerOpen keeps reporting true until something else changes
    /// it.
    /// </summary>
    internal unsafe static void CloseAnalyzer(CAnalyzer* h)
    {
        uint num = (uint)(*((int*)h + 65));
        if (num != 0 && num != uint.MaxValue)
        {
            CloseHandle((void*)num);
        }
    }

    /// <summary>
    /// Uses the same two no-file values as CloseAnalyzer.
    /// </summary>
    internal unsafe static bool IsAnalyzerOpen(CAnalyzer* h)
    {
        uint num = (uint)(*((int*)h + 65));
        return num != 0 && num != uint.MaxValue;
    }

    /// <summary>
    /// Passes null for the high part, so only the low 32 bits of the size come back; on failure
    /// GetFileSize returns 0xFFFFFFFF.
    /// </summary>
    internal unsafe static uint GetAnalyzerFileSize(CAnalyzer* h)
    {
        return GetFileSize((void*)(*((int*)h + 65)), null);
    }

    /// <summary>
    /// Adds up b ints, b being the byte at offset 1087 and the ints starting at byte 484. The loop
    /// takes two ints per pass for ((b − 2) &gt;&gt; 1) + 1 passes, and an odd count picks up the
    /// last int afterwards. For b = 5: two passes sum ints 0 to 3, num becomes 4, and 4 &lt; 5 adds
    /// the int at byte 500. b = 1 skips the loop and adds int 0; b = 0 returns 0. h is not read.
    /// </summary>
    internal unsafe static uint SumGopDataSizes(CAnalyzer* h, _dgop_data* gop_data)
    {
        byte b = *((byte*)gop_data + 1087);
        int num = 0;
        uint num2 = 0;
        uint num5 = 0;
        if (b >= 2)
        {
            // ptr starts at the second int (byte 488), so ptr − 1 is the first int of each pair
            // and ptr the second.
            int* ptr = (int*)((byte*)gop_data + 488);
            uint num3 = (uint)(((b - 2) >> 1) + 1);
            num = (int)num3 * 2;
            do
            {
                num2 = (uint)(*(ptr - 1)) + num2;
                num5 = (uint)(*ptr) + num5;
                ptr += 2;
                num3--;
            }
            while (num3 > 0);
        }
        uint num4 = 0;
        // For an even count num equals b and nothing more is added.
        if (num < b)
        {
            num4 = (uint)(*(int*)((byte*)gop_data + num * 4 + 484));
        }
        return num5 + num2 + num4;
    }

    /// <summary>
    /// Same two-at-a-time sum as SumGopDataSizes, with the count in int slot 722 and the values
    /// starting at byte 1284. For a count of 3, one pass sums values 0 and 1 and value 2 at byte
    /// 1292 is added afterwards. The loop test is signed, so a count with the top bit set skips the
    /// loop, and the later unsigned test then adds only the first value.
    /// </summary>
    internal unsafe static uint SumGopData2Sizes(CAnalyzer* h, _dgop_data2* gop_data)
    {
        uint num = (uint)(*((int*)gop_data + 722));
        uint num4 = 0;
        uint num5 = 0;
        int num2 = 0;
        if ((int)num >= 2)
        {
            int* ptr = (int*)((byte*)gop_data + 1288);
            uint num3 = (num - 2 >> 1) + 1;
            num2 = (int)num3 * 2;
            do
            {
                num4 = (uint)(*(ptr - 1)) + num4;
                num5 = (uint)(*ptr) + num5;
                ptr += 2;
                num3--;
            }
            while (num3 > 0);
        }
        uint num7 = 0;
        if ((uint)num2 < num)
        {
            num7 = (uint)(*(int*)((byte*)gop_data + num2 * 4 + 1284));
        }
        return num5 + num4 + num7;
    }

    /// <summary>
    /// Stops the playback worker as ReleasePlayback does, but with a 30000 ms cap, and also clears
    /// slots 15 and 18968. The event in slot 20611 is signalled without a zero check and left open,
    /// so ReleasePlayback can still close it; a later ReleasePlayback finds slot 20612 at 0 and
    /// skips its own join.
    /// </summary>
    internal unsafe static void StopPlaybackThread(CPlayback* h)
    {
        *((int*)h + 20610) = 0;
        if (*((int*)h + 20612) != 0)
        {
            SetEvent((void*)(*((int*)h + 20611)));
            WaitForSingleObject((void*)(*((int*)h + 20612)), 30000);
            CloseHandle((void*)(*((int*)h + 20612)));
            *((int*)h + 20612) = 0;
        }
        *((int*)h + 15) = 0;
        *((int*)h + 18968) = 0;
    }

    /// <summary>
    /// True while the two global read-bandwidth values together stay below 50, e.g. 30 and 19 pass
    /// but 30 and 20 don't.
    /// </summary>
    internal static bool IOReadBandWidthCheck()
    {
        return g_dwMBReadIOBandwidth + g_dwPBReadIOBandwidth < 50;
    }

    /// <summary>
    /// Records are ordered by the string at byte 160 and, when those match ignoring case, by the
    /// string starting at byte 1 rather than byte 0.
    /// </summary>
    internal unsafe static int CompareByDriveAndName(void* arg1, void* arg2)
    {
        int num = _stricmp((sbyte*)arg1 + 160, (sbyte*)arg2 + 160);
        if (num == 0)
        {
            num = _stricmp((sbyte*)arg1 + 1, (sbyte*)arg2 + 1);
        }
        return num;
    }

    /// <summary>
    /// Frees the buffers in int slots 10 and 83 when set, then the handle block itself with free,
    /// so the block must have come from malloc and must not be null. No slot is cleared, since the
    /// block is gone afterwards.
    /// </summary>
    internal unsafe static void DestroyManualBackupList(void* pHandle)
    {
        uint num = (uint)(*((int*)pHandle + 10));
        if (num != 0)
        {
            free((void*)num);
        }
        uint num2 = (uint)(*((int*)pHandle + 83));
        if (num2 != 0)
        {
            free((void*)num2);
        }
        free(pHandle);
    }

    /// <summary>
    /// Only raises the flag in int slot 84; nothing here waits for the backup to stop or releases
    /// anything.
    /// </summary>
    internal unsafe static void CancelBackup(void* pHandle)
    {
        *((int*)pHandle + 84) = 1;
    }

    /// <summary>
    /// Stores the scheduled remote backup settings in globals. The two Use flags become 0 or 1,
    /// e.g. 7 stores 1; the size and free-space values are cast to uint, so −1 becomes 4294967295.
    /// nAutoRemoveDay and nRetryCycle are stored as given.
    /// </summary>
    internal static void SetScheduleRemoteBackupInfo(int nFileSize, int nMinFreeSpace, int nUseAutoRemoveFile, int nAutoRemoveDay, int nUseOverwrite, int nRetryCycle)
    {
        if ((int)g_dwFileSizeMB != nFileSize)
        {
            g_dwFileSizeMB = (uint)nFileSize;
        }
        g_dwMinFreeMB = (uint)nMinFreeSpace;
        int result;
        if (nUseAutoRemoveFile == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        g_bUseAutoRemoveFile = result;
        g_nAutoRemoveDay = nAutoRemoveDay;
        int result2;
        if (nUseOverwrite == 0)
        {
            result2 = 0;
        }
        else
        {
            result2 = 1;
        }
        g_bUseOverwrite = result2;
        g_nRetryCycle = nRetryCycle;
    }

    /// <summary>
    /// Stores bActive as 0 or 1 in g_bScheduleRemoteBackupReady.
    /// </summary>
    internal static void ActivateScheduleRemoteBackup(int bActive)
    {
        int result;
        if (bActive == 0)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }
        g_bScheduleRemoteBackupReady = result;
    }

    /// <summary>
    /// Seeds g_dwCurrentRecID; the int is reinterpreted as uint, so −1 becomes 4294967295.
    /// </summary>
    internal static void InitializationRececordConfig(int n_IniRecID)
    {
        g_dwCurrentRecID = (uint)n_IniRecID;
    }

    /// <summary>
    /// With a nonzero bFailIfExists the copy fails when the target file already exists.
    /// </summary>
    internal unsafe static int CopyFile(sbyte* lpExistingFileName, sbyte* lpNewFileName, int bFailIfExists)
    {
        return CopyFileA(lpExistingFileName, lpNewFileName, bFailIfExists);
    }

    /// <summary>
    /// Delegates to FindLastChar with the same arguments.
    /// </summary>
    internal unsafe static sbyte* strrchr(sbyte* _Str, int _Ch)
    {
        return FindLastChar(_Str, _Ch);
    }

    /// <summary>
    /// True only when StringCompare returns 0.
    /// </summary>
    internal unsafe static bool StringEquals(bl* str1, sbyte* psz2)
    {
        return StringCompare(str1, psz2) == 0;
    }

    internal unsafe static int MoveFile(sbyte* lpExistingFileName, sbyte* lpNewFileName)
    {
        return MoveFileA(lpExistingFileName, lpNewFileName);
    }

    /// <summary>
    /// Passes all seven arguments through to the ANSI FormatMessageA.
    /// </summary>
    internal unsafe static uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, sbyte* lpBuffer, uint nSize, sbyte** Arguments)
    {
        return FormatMessageA(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
    }

    /// <summary>
    /// Returns the CRT's shared tm buffer; copy it before the next call overwrites it.
    /// </summary>
    internal unsafe static tm* LocalTime(int* _Time)
    {
        return _localtime32(_Time);
    }

    /// <summary>
    /// Returns a 32-bit seconds value whose range ends in 2038, matching the year limit in
    /// IsValidSystemTime.
    /// </summary>
    internal unsafe static int CurrentTime(int* _Time)
    {
        return _time32(_Time);
    }

    /// <summary>
    /// Returns agh() and ignores h.
    /// </summary>
    internal unsafe static AFX_MSGMAP* GetMessageMap(CRecordLibApp* h)
    {
        return agh();
    }

    /// <summary>
    /// Runs the CWinApp destructor on the same object.
    /// </summary>
    internal unsafe static void DestroyRecordLibApp(CRecordLibApp* h)
    {
        DestructWinApp((CWinApp*)h);
    }

    /// <summary>
    /// The result of AppInitHelper is ignored; returning nonzero tells MFC that instance
    /// initialisation succeeded.
    /// </summary>
    internal unsafe static int InitInstance(CRecordLibApp* h)
    {
        AppInitHelper();
        return 1;
    }

    /// <summary>
    /// A fixed 5000 for every application.
    /// </summary>
    internal unsafe static uint GetRecoveryPingInterval(CWinApp* h)
    {
        return 5000;
    }

    internal unsafe static void* GetRecoveryParameter(CWinApp* h)
    {
        return null;
    }

    /// <summary>
    /// A constant 0, like the null from GetRecoveryParameter.
    /// </summary>
    internal unsafe static uint GetRecoveryFlags(CWinApp* h)
    {
        return 0;
    }

    /// <summary>
    /// Each HasSupportFlag routine tests one bit of int slot 43 and returns the masked value
    /// itself, not 0 or 1: with slot 43 = 0x30, HasSupportFlag32 returns 32, HasSupportFlag16
    /// returns 16 and the rest return 0. Callers should test for nonzero rather than compare with
    /// 1.
    /// </summary>
    internal unsafe static int HasSupportFlag32(CWinApp* h)
    {
        return *((int*)h + 43) & 0x20;
    }

    internal unsafe static int HasSupportFlag16(CWinApp* h)
    {
        return *((int*)h + 43) & 0x10;
    }

    internal unsafe static int HasSupportFlag8(CWinApp* h)
    {
        return *((int*)h + 43) & 8;
    }

    internal unsafe static int HasSupportFlag4(CWinApp* h)
    {
        return *((int*)h + 43) & 4;
    }

    internal unsafe static int HasSupportFlag2(CWinApp* h)
    {
        return *((int*)h + 43) & 2;
    }

    internal unsafe static int HasSupportFlag1(CWinApp* h)
    {
        // The lowest bit of slot 43, so here the result is 0 or 1.
        return *((int*)h + 43) & 1;
    }

    /// <summary>
    /// Records in slot 0 whether the module is a DLL and in slot 1 its instance handle, then, for a
    /// DLL, calls InternalDllMain with reason 1 (DLL_PROCESS_ATTACH). DestructPostDllMain reads the
    /// same two slots, so the detach call happens only when the attach call did.
    /// </summary>
    internal unsafe static PostDllMain* ConstructPostDllMain(PostDllMain* h)
    {
        *((int*)h) = 0;
        *((int*)h) = AfxIsModuleDll();
        *((int*)h + 1) = (int)AfxGetInstanceHandleHelper();
        // A module that isn't a DLL skips the attach call and keeps 0 in slot 0.
        if (*((int*)h) != 0)
        {
            InternalDllMain((HINSTANCE__*)(*((int*)h + 1)), 1, null);
        }
        return h;
    }

    /// <summary>
    /// Sends reason 0 (DLL_PROCESS_DETACH) with the handle stored at construction, only when the
    /// object recorded a DLL.
    /// </summary>
    internal unsafe static void DestructPostDllMain(PostDllMain* h)
    {
        if (*((int*)h) != 0)
        {
            InternalDllMain((HINSTANCE__*)(*((int*)h + 1)), 0, null);
        }
    }

    /// <summary>
    /// Calls RawDllMain with reason 1 (attach) and null for the instance and reserved arguments,
    /// then returns h unchanged.
    /// </summary>
    internal unsafe static PostRawDllMain* ConstructPostRawDllMain(PostRawDllMain* h)
    {
        RawDllMain(null, 1, null);
        return h;
    }

    /// <summary>
    /// The matching call with reason 0 (detach); construct and destruct must be paired so each
    /// attach gets exactly one detach.
    /// </summary>
    internal unsafe static void DestructPostRawDllMain(PostRawDllMain* h)
    {
        RawDllMain(null, 0, null);
    }
}
