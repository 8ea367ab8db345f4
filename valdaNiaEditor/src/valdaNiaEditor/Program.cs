using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    /// <summary>
    /// Starts the editor: valdaNiaEditor.exe [/p] "macro" ... [/f "datasources folder"] [/s "host"] [/n line].
    /// Only one editor runs per user: a second start hands its arguments to the running one through
    /// IArgumentPass and exits.
    /// </summary>
    internal static class Program
    {
        private static readonly string InstanceName = CommonConstants.ProductName + "-" + Environment.UserName;
        // Local TCP rather than a named pipe, because Mono's WCF has no working named-pipe transport.
        private static readonly Uri PassAddress = new Uri("net.tcp://localhost:48731/" + InstanceName);

        private static EditorForm _form;

        [STAThread]
        private static void Main(string[] args)
        {
            // A running editor takes the arguments and this start ends; when none answers, this
            // one becomes the running editor.
            try
            {
                var factory = new ChannelFactory<IArgumentPass>(new NetTcpBinding(), new EndpointAddress(PassAddress));
                factory.CreateChannel().ArgumentPass(args);
                factory.Close();
                return;
            }
            catch (Exception)
            {
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var arguments = new Arguments(args);
            _form = new EditorForm(arguments.Files, arguments.Datasource, arguments.Line);
            _form.CallingBrowser = arguments.CallingBrowser;

            var host = new ServiceHost(typeof(ArgumentPassService));
            host.AddServiceEndpoint(typeof(IArgumentPass), new NetTcpBinding(), PassAddress);
            host.Open();
            try
            {
                Application.Run(_form);
            }
            finally
            {
                host.Abort();
            }
        }

        /// <summary>Receives the arguments of a later start and opens its files in the running editor.</summary>
        [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
        private class ArgumentPassService : IArgumentPass
        {
            public void ArgumentPass(string[] args)
            {
                var arguments = new Arguments(args);
                _form.OpenSync(arguments.Host, arguments.Files, arguments.Datasource, arguments.Line);
            }
        }

        /// <summary>
        /// /p names a macro (a bare argument does too), /f the datasources folder, /s the calling host
        /// and /n the line to select, written either as /n12 or /n 12.
        /// </summary>
        internal class Arguments
        {
            public Arguments(string[] args)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    // A switch is /p, /f, /s or /n alone, or /n with its number; anything else
                    // (such as a Unix path) is a file name.
                    bool isSwitch = arg.Length == 2 && "/p/f/s/n".Contains(arg.ToLowerInvariant()) || Regex.IsMatch(arg, @"^/[nN]\d+$");
                    string option = isSwitch ? arg.Substring(0, 2).ToLowerInvariant() : null;
                    string value = !isSwitch ? arg : arg.Length > 2 ? arg.Substring(2) : i + 1 < args.Length ? args[++i] : string.Empty;
                    switch (option)
                    {
                        case "/p": Files.Add(value); break;
                        case "/f": Datasource = value; break;
                        case "/s": Host = value; break;
                        case "/n": int line; if (int.TryParse(value, out line)) Line = line; break;
                        default: Files.Add(value); break;
                    }
                }
            }

            public List<string> Files { get; } = new List<string>();
            public string Datasource { get; private set; }
            public string Host { get; private set; }
            public int Line { get; private set; }

            /// <summary>The host, when it names a browser kind; otherwise None.</summary>
            public BrowserType CallingBrowser
            {
                get
                {
                    BrowserType browser;
                    return Enum.TryParse(Host, true, out browser) ? browser : BrowserType.None;
                }
            }
        }
    }
}
