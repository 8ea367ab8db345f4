using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using valdaNiaEditor.Highlighting;

namespace valdaNiaEditor
{
    /// <summary>
    /// The colours of the custom macro theme. Show lets the user pick each colour and, on OK,
    /// writes them to MacroColors.xml, which EditorForm.LoadXMLColorsForHighlighting reads back.
    /// </summary>
    internal static class valdaNiaColorStyler
    {
        public static Color BackgroundColor_ { get; set; }
        public static Color TextColor_ { get; set; }
        public static Color LineNumbersColor_ { get; set; }
        public static Color CommentsColor_ { get; set; }
        public static Color CommandsColor_ { get; set; }
        public static Color EncryptedPasswordColor_ { get; set; }
        public static Color QuotedStringColor_ { get; set; }
        public static Color ConstantsColor_ { get; set; }
        public static Color FunctionsColor_ { get; set; }
        public static Color VariablesColor_ { get; set; }
        public static Color BuiltInVariablesColor_ { get; set; }
        public static Color ParametersColor_ { get; set; }
        public static Color AttributesColor_ { get; set; }
        public static Color BlanksColor_ { get; set; }
        public static Color OperatorsColor_ { get; set; }
        public static Color TabulatorsColor_ { get; set; }
        public static Color SpacesColor_ { get; set; }

        /// <summary>True once the user has saved new colours in this session.</summary>
        public static bool CustomMacroColorsChanged { get; private set; }

        private static PropertyInfo[] ColorProperties
        {
            get { return typeof(valdaNiaColorStyler).GetProperties(BindingFlags.Public | BindingFlags.Static).Where(p => p.PropertyType == typeof(Color)).ToArray(); }
        }

        public static void Show(IWin32Window owner)
        {
            var properties = ColorProperties;
            using (var form = new Form { Text = "Customize macro colors", FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false,
                                         ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, ClientSize = new Size(300, properties.Length * 26 + 50) })
            {
                var swatches = properties.Select((p, i) =>
                {
                    form.Controls.Add(new Label { Text = p.Name.TrimEnd('_').Replace("Color", ""), Location = new Point(10, 12 + i * 26), AutoSize = true });
                    var swatch = new Button { Location = new Point(200, 8 + i * 26), Size = new Size(88, 22), FlatStyle = FlatStyle.Flat, BackColor = (Color)p.GetValue(null, null) };
                    swatch.Click += (s, e) =>
                    {
                        using (var dialog = new ColorDialog { Color = swatch.BackColor, FullOpen = true })
                            if (dialog.ShowDialog(form) == DialogResult.OK)
                                swatch.BackColor = dialog.Color;
                    };
                    form.Controls.Add(swatch);
                    return swatch;
                }).ToArray();
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(132, properties.Length * 26 + 16) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(213, properties.Length * 26 + 16) };
                form.Controls.Add(ok);
                form.Controls.Add(cancel);
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                if (form.ShowDialog(owner) != DialogResult.OK)
                    return;

                var xml = new XMLColorSerializer();
                for (int i = 0; i < properties.Length; i++)
                {
                    properties[i].SetValue(null, swatches[i].BackColor, null);
                    typeof(XMLColorSerializer).GetProperty(properties[i].Name.TrimEnd('_')).SetValue(xml, xml.FromColor(swatches[i].BackColor), null);
                }
                xml.Save(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Priveren\valdaNia Highlight\MacroColors.xml"));
                CustomMacroColorsChanged = true;
            }
        }
    }
}
