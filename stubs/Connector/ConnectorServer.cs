// Stand-in for the scripting connector's COM server (CLSID 5afa04b9-a616-4074-af34-09513e11d6d2,
// outside code that is not part of this tree). It does the server's work in the plainest form: Start
// opens a local named pipe named by the pipe id; each line a client writes there, "COMMAND<TAB>param",
// is raised as OnCommandPending with a new cookie, and CompleteCommand writes the answer for that
// cookie back to the client as "errCode<TAB>result". The command vocabulary is the client's and the
// sink's; this pipe only carries it. Pipe access rights (allowAllToAccessPipe) and the creator id are
// Windows pipe security and are not applied here.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace IIMCONNECTORLib
{
    [ComVisible(true)]
    [Guid(ConnectorServer.Clsid)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ConnectorServer : IConnector2, _IConnectorEvents2_Event
    {
        public const string Clsid = "5afa04b9-a616-4074-af34-09513e11d6d2";

        private readonly object writeLock = new object();
        private NamedPipeServerStream pipe;
        private StreamWriter writer;
        private Control owner;
        private int lastCookie;

        public event _IConnectorEvents2_OnCommandPendingEventHandler OnCommandPending;
        public event _IConnectorEvents2_OnErrorEventHandler OnError;

        /// <summary>
        /// Windows finds the server through its CLSID registration. Mono has no COM registry (its
        /// GetTypeFromCLSID makes a COM class whose creation needs ole32), so this enters the
        /// stand-in in the runtime's CLSID table, where Type.GetTypeFromCLSID looks first.
        /// Returns false where there is no such table (not Mono).
        /// </summary>
        public static bool Register()
        {
            FieldInfo table = typeof(Type).Assembly.GetType("System.RuntimeType")
                ?.GetField("clsid_types", BindingFlags.Static | BindingFlags.NonPublic);
            if (table == null)
                return false;
            lock (typeof(ConnectorServer))
            {
                if (table.GetValue(null) == null)
                    table.SetValue(null, new Dictionary<Guid, Type>());
                var types = (Dictionary<Guid, Type>)table.GetValue(null);
                lock (types)
                    types[typeof(ConnectorServer).GUID] = typeof(ConnectorServer);
            }
            return true;
        }

        public void Start(bool allowAllToAccessPipe, string pipeUuid, string creatorUuid, int hWndParent)
        {
            if (string.IsNullOrEmpty(pipeUuid))
                throw new ArgumentException("The connector needs a pipe id.", nameof(pipeUuid));

            // Events are raised on the thread of the window given, as a COM server in its
            // apartment would; without one they come on the pipe's thread.
            owner = hWndParent == 0 ? null : Control.FromHandle((IntPtr)hWndParent);
            pipe = new NamedPipeServerStream(pipeUuid, PipeDirection.InOut, 1);
            new Thread(Serve) { IsBackground = true, Name = "connector pipe " + pipeUuid }.Start();
        }

        public void CompleteCommand(string cookie, int errCode, string result)
        {
            lock (writeLock)
            {
                if (writer == null)
                    return;
                writer.WriteLine("{0}\t{1}", errCode, (result ?? string.Empty).Replace("\r", " ").Replace("\n", " "));
            }
        }

        private void Serve()
        {
            try
            {
                pipe.WaitForConnection();
                var reader = new StreamReader(pipe);
                lock (writeLock)
                    writer = new StreamWriter(pipe) { AutoFlush = true };

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int tab = line.IndexOf('\t');
                    string command = tab < 0 ? line : line.Substring(0, tab);
                    string param = tab < 0 ? string.Empty : line.Substring(tab + 1);
                    Raise(Interlocked.Increment(ref lastCookie).ToString(), command, param);
                }
            }
            catch (Exception ex)
            {
                OnError?.Invoke(Marshal.GetHRForException(ex), ex.Message, "ConnectorServer.cs", 0);
            }
            finally
            {
                lock (writeLock)
                    writer = null;
                pipe.Dispose();
            }
        }

        private void Raise(string cookie, string command, string param)
        {
            var handler = OnCommandPending;
            if (handler == null)
                return;
            if (owner != null && !owner.IsDisposed)
                owner.Invoke(handler, cookie, command, param);
            else
                handler(cookie, command, param);
        }
    }
}
