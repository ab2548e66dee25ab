/*
 * Receives byte messages on a named pipe and sends them to one. The constructor queues several
 * thread-pool loops that each call ServeOne; its lock on the instance, held while waiting,
 * reading, raising OnReceive and closing, lets only one loop serve a sender at a time. Failed
 * rounds are retried after five seconds, and when IsRun turns false each loop closes any instance
 * left in Keep. Send is a static client call that writes one buffer and reports a PipeErrCode.
 */
using System;
using System.IO.Pipes;
using System.Threading;
using System.Security.Principal;
using System.Security.AccessControl;


namespace PipeLibrary
{
    public class NiwPipe
    {
        public delegate void ByteHandler(byte[] array);
        public event ByteHandler OnReceive;

        /// <summary>
        /// Read by every worker loop on other threads; volatile so the finalizer's write is seen
        /// without taking the lock.
        /// </summary>
        private volatile Boolean IsRun = true;
        public string Name { get; private set; }
        public int MaxTreadCount { get; private set; }
        // Under Mono an instance is opened before the served one is closed (see Receive)
        private NamedPipeServerStream Keep;

        /// <summary>
        /// IsServiceReceive picks the loop: ServiceReceive adds a Windows ACL, Receive uses default
        /// pipe security. The count sets the number of loops and, plus one, the instance limit.
        /// </summary>
        public NiwPipe(string name, bool IsServiceReceive = false, int maxTreadCount = 10)
        {
            Name = name;
            MaxTreadCount = maxTreadCount;
            for (int i = 0; i < MaxTreadCount; i++)
            {
                if (IsServiceReceive == false)
                {
                    ThreadPool.QueueUserWorkItem(Receive);
                }
                else
                {
                    ThreadPool.QueueUserWorkItem(ServiceReceive);
                }
            }
        }
        /// <summary>
        /// Only stops the loops; each notices at its next check, which can come after a blocked
        /// WaitForConnection returns.
        /// </summary>
        ~NiwPipe()
        {
            IsRun = false;
        }

        /// <summary>
        /// Turns a well-known group name into its locally translated account name. Any other name,
        /// or a failed translation, returns baseName unchanged.
        /// </summary>
        string GetLocalNameFromSID(string baseName)
        {
            string Name = baseName;
            string sid = "";
            string objname = "";

            try
            {
                switch (baseName)
                {
                    case "Users":
                        sid = "S-1-5-32-545";
                        objname = new SecurityIdentifier(sid).Translate(typeof(NTAccount)).ToString();
                        // Keeps the part after the last backslash, e.g. "BUILTIN\Users" gives
                        // "Users"; with no backslash, -1 + 1 starts at 0 and keeps the whole name.
                        Name = objname.Substring(objname.LastIndexOf("\\") + 1);
                        break;
                    case "CREATOR OWNER":
                        sid = "S-1-3-0";
                        objname = new SecurityIdentifier(sid).Translate(typeof(NTAccount)).ToString();
                        Name = objname.Substring(objname.LastIndexOf("\\") + 1);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }

            return Name;
        }

        void Receive(object data)
        {
            while (IsRun)
            {
                try
                {
                    // The limit MaxTreadCount + 1 leaves room for the extra Keep instance: with 10
                    // loops, up to 11 instances may exist.
                    ServeOne(() => new NamedPipeServerStream(Name, PipeDirection.InOut, this.MaxTreadCount + 1));
                }
                catch (Exception)
                {
                    Thread.Sleep(5000);
                }
            }
            lock (this) if (Keep != null) { Keep.Close(); Keep = null; }
        }
        /// <summary>
        /// One sender at a time, handed on in the order they connected. Under Mono the pipe listens only while
        /// an instance of it is open, and closing the last one drops the senders queued on it: there the next
        /// instance (Keep) is opened before the served one is closed.
        /// </summary>
        void ServeOne(Func<NamedPipeServerStream> open)
        {
            lock (this)
            {
                // Keep is cleared before anything can throw, so a failed round never hands the
                // same stream out twice.
                NamedPipeServerStream pipe = Keep ?? open();
                Keep = null;
                // Blocks while holding the lock, so the other loops wait on the lock, not on the
                // pipe.
                pipe.WaitForConnection();
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    Keep = open();
                byte[] array = pipe.Read();
                // A null read result raises no event; handlers run inside the lock, so a slow
                // handler delays every later sender.
                if (OnReceive != null && array != null)
                {
                    OnReceive(array);
                }
                pipe.Close();
            }
        }

        void ServiceReceive(object data)
        {
            //ACL 생성 (Windows only: Mono has no pipe ACLs and knows no "Users" account)
            PipeSecurity pipeSa = null;
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
            // Grants the local Users group read/write, with the group name resolved from its SID
            // rather than used literally.
            PipeAccessRule pa = new PipeAccessRule(GetLocalNameFromSID("Users"), PipeAccessRights.ReadWrite, AccessControlType.Allow);
            pipeSa = new PipeSecurity();
            pipeSa.AddAccessRule(pa);
            }

            while (IsRun)
            {
                try
                {
                    // Same instance limit as Receive, with 4028-byte in and out buffers and the
                    // ACL, which stays null off Windows.
                    ServeOne(() => new NamedPipeServerStream(Name, PipeDirection.InOut, MaxTreadCount + 1
                                                , PipeTransmissionMode.Byte, PipeOptions.None
                                                , 4028,4028, pipeSa));
                }
                catch (Exception)
                {
                    Thread.Sleep(5000);
                }
            }
            lock (this) if (Keep != null) { Keep.Close(); Keep = null; }
        } 

        /// <summary>
        /// 지정된 PIPE NAME으로 보낸다.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="buf"></param>
        /// <returns></returns>
        public static PipeErrCode Send(string name, byte[] buf)
        {
            NamedPipeClientStream pipe = new NamedPipeClientStream(".", name, PipeDirection.InOut, PipeOptions.None
                                        , System.Security.Principal.TokenImpersonationLevel.Anonymous );
            try
            {
                // A zero timeout does not wait: if no server instance is free at that moment,
                // Connect throws TimeoutException, mapped below.
                pipe.Connect(0);
                if (pipe.IsConnected)
                {
                    pipe.Write(buf);
                    pipe.Close();
                    return PipeErrCode.Success;
                }
                else
                {
                    pipe.Close();
                    return PipeErrCode.NotConnect;
                }
            }
            catch (System.UnauthorizedAccessException)
            {                
                pipe.Close();
                return PipeErrCode.UnauthorizedAccessException;
            }
            catch (System.TimeoutException)
            {                
                pipe.Close();
                return PipeErrCode.TimeoutException;
            }
            catch (Exception)
            {
                // Every path closes the client before returning, whether the write succeeded or
                // threw.
                pipe.Close();
                return PipeErrCode.Exception;
            }
        }

    }
}
