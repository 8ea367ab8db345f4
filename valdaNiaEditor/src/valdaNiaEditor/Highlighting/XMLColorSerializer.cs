/*
 * Keeps the editor's highlight colors as strings and stores them in, or restores them from, an XML
 * file through XmlSerializer, which works with the public properties and the implicit
 * parameterless constructor. Save first makes sure a fixed folder under the user's application
 * data exists, but then writes to whatever fileName it is given. The color helpers convert between
 * a Color and the comma-separated "alpha, red, green, blue" text stored in those properties.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;

// The serializer is basically just a big ol' data dump of hex and/or Color.ToName values.

namespace valdaNiaEditor.Highlighting
{
    [Serializable]
    public class XMLColorSerializer
    {
        public string BackgroundColor { get; set; }
        public string TextColor { get; set; }
        public string LineNumbersColor { get; set; }
        public string CommentsColor { get; set; }
        public string CommandsColor { get; set; }
        public string EncryptedPasswordColor { get; set; }
        public string QuotedStringColor { get; set; }
        public string ConstantsColor { get; set; }
        public string FunctionsColor { get; set; }
        public string VariablesColor { get; set; }
        public string BuiltInVariablesColor { get; set; }
        public string ParametersColor { get; set; }
        public string AttributesColor { get; set; }
        public string BlanksColor { get; set; }
        public string OperatorsColor { get; set; }
        public string TabulatorsColor { get; set; }
        public string SpacesColor { get; set; }
   

        /// <summary>
        /// If CreateDirectory throws an IOException, the message is shown in a dialog and nothing
        /// is written, because the second Exists check then fails; FileMode.Create replaces any
        /// existing file.
        /// </summary>
        public void Save(string fileName)
        {
            string priverenFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Priveren\valdaNia Highlight\");
            if (!Directory.Exists(priverenFolder))
            {
                try
                {
                    Directory.CreateDirectory(priverenFolder);
                }

                catch (IOException e)
                {
                    DialogBox.Show(string.Format("Exception {0} occurred: {1}", e.GetType().Name, e.Message),
                                    "valdaNia Editor",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Hand);
                }
            }

            if (Directory.Exists (priverenFolder))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(XMLColorSerializer));
                    serializer.Serialize(fs, this);
                }
            }
        }

        /// <summary>
        /// FileMode.Open throws when the file is missing, and deserialization errors are not caught
        /// here, so both reach the caller.
        /// </summary>
        public static XMLColorSerializer LoadFromXML(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(XMLColorSerializer));
                return (XMLColorSerializer)serializer.Deserialize(fs);
            }
        }

        /// <summary>
        /// Reads four comma-separated integers in A, R, G, B order, for example "255, 0, 128, 255"
        /// gives an opaque color with green 128 and blue 255. Fewer than four parts or non-numeric
        /// text throws, and FromArgb throws for values outside 0 to 255.
        /// </summary>
        private Color ToColor(string argbString)
        {
            List<string> rgbchannels = argbString.Split(',').ToList();

            int alpha = int.Parse(rgbchannels[0]);
            int red = int.Parse(rgbchannels[1]);
            int green = int.Parse(rgbchannels[2]);
            int blue = int.Parse(rgbchannels[3]);
            
            return Color.FromArgb(alpha, red, green, blue);
        }

        internal string FromColor(Color argbColor)
        {
            // Writes the form ToColor reads back; the space after each comma is harmless because
            // int.Parse accepts leading white space, so opaque red becomes "255, 255, 0, 0".
            return argbColor.A.ToString() + ", " + argbColor.R.ToString() + ", " + argbColor.G.ToString() + ", " + argbColor.B.ToString();
        }
    }
}
