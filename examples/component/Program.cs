using System;
using System.ComponentModel;
using System.Windows.Forms;
using valdaNia.Component;

namespace ComponentExample {
    /// <summary>
    /// Does what a program that embeds the control does: creates it with its licence key
    /// (the first argument), docks it in a form and plays a macro (the second argument, a
    /// "!MACRO:" text or a macro file path). When Create refuses the key, the form shows the
    /// refusal instead.
    /// Usage: mono ComponentExample.exe KEY [MACRO]
    /// </summary>
    internal static class Program {
        [STAThread]
        private static void Main(string[] args) {
            Application.EnableVisualStyles();
            Form form = new Form {
                Text = "valdaNia component example",
                Width = 1000,
                Height = 700
            };
            string key = args.Length > 0 ? args[0] : string.Empty;
            try {
                valdaNiaControl control = valdaNiaControl.Create(key);
                form.Controls.Add(control);
                if (args.Length > 1) {
                    form.Shown += delegate {
                        int result = control.Play(args[1]);
                        Console.WriteLine("Play returned {0}: {1}", result, control.ErrorText);
                        form.Text = string.Format("Play returned {0}", result);
                    };
                }
            } catch (LicenseException ex) {
                Console.WriteLine("Create refused the key: {0}", ex.Message);
                form.Controls.Add(new Label {
                    Dock = DockStyle.Fill,
                    Text = "Create refused the key:" + Environment.NewLine + ex.Message
                });
            }
            Application.Run(form);
        }
    }
}
