/*
 * Maps a file extension to a readable file-type name. The extension sets below are grouped under
 * description keys in one static dictionary, which CreateFileTypesDictionary fills through the
 * shared instance. GetFileTypeDescription then scans that dictionary, so it must run after the
 * fill or every lookup returns the empty string. The fill uses Dictionary.Add, so running it a
 * second time throws ArgumentException on the first duplicate key.
 */
using System;
using System.Collections.Generic;

namespace valdaNiaEditor
{
    public sealed class FileTypes
    {
        /// <summary>
        /// The private constructor means the only instance is the one held in _instance.
        /// </summary>
        private FileTypes()
        { }

        public static FileTypes Instance
        {
            get { return _instance; }
        }


        /// <summary>
        /// Fills the static dictionary, even though it is an instance method. It has no guard
        /// against repeat calls, so it should run exactly once before any lookup.
        /// </summary>
        public void CreateFileTypesDictionary()
        {
            fileTypes.Add("valdaNia Macro File", valdaNiaMacro);

            fileTypes.Add("Normal Text File", NormalText);
            fileTypes.Add("Web Source Code File", WebSource);
            fileTypes.Add("eXtensible Markup Language File", XMLDocument);
            fileTypes.Add("CSS Style Sheet", CssStyleSheet);
            fileTypes.Add("JavaScript File", JavaScript);
            fileTypes.Add("VBScript File", VBScript);
            fileTypes.Add("C/C++ Source Code", CCPlusPlus);
            fileTypes.Add("C# Source Code", CSharp);
            fileTypes.Add("Resource Script", ResourceScript);
            fileTypes.Add("Makefile", MakeFiles);
            fileTypes.Add("Java Source Code", Java);
            fileTypes.Add("Visual Basic", VisualBasic);
            fileTypes.Add("Pascal Source Code", PascalSourceCode);
            fileTypes.Add("Assembly Script", AssemblyScript);
            fileTypes.Add("SQL Query", SQLQuery);
            fileTypes.Add("Perl Script", PerlScript);
            fileTypes.Add("Python Script", PythonScript);
            fileTypes.Add("Configuration File", ConfigurationFile);
            fileTypes.Add("Apache Config File", ApacheConfigFile);
            fileTypes.Add("PowerShell Script", PowerShell);
            fileTypes.Add("Batch File", BatchFile);
            fileTypes.Add("DIFF File", DiffFile);
            fileTypes.Add("XML Syntax Highlighting Definition File", Xshd);
            fileTypes.Add("Project File", ProjectFile);
            fileTypes.Add("eXceL Spreadsheet", ExcelFile);
            fileTypes.Add("JSON File", JsonFile);
        }

        /// <summary>
        /// Returns the key of the first set that contains fileExt, or "" when none does. Matching
        /// uses the HashSet default comparer, which is case-sensitive: ".cs" gives "C# Source
        /// Code", but ".CS" gives "". The extension must include its leading dot.
        /// </summary>
        public static string GetFileTypeDescription(string fileExt)
        {
            string fileType = "";

            foreach (KeyValuePair<string, HashSet<string>> kvFileType in fileTypes)
            {
                // The loop stops at the first set that contains the extension.
                if (kvFileType.Value.Contains(fileExt))
                {
                    fileType = kvFileType.Key;
                    break;
                }
            }

            return fileType;
        }

        /// <summary>
        /// Maps each description to its extension set. It is empty until CreateFileTypesDictionary
        /// runs.
        /// </summary>
        static Dictionary<string, HashSet<string>> fileTypes = new Dictionary<string, HashSet<string>>();
        static HashSet<string> valdaNiaMacro = new HashSet<string> { ".iim" };
        static HashSet<string> Xshd = new HashSet<string> { ".xshd" };
        static HashSet<string> VBScript = new HashSet<string> { ".vbs", ".dsm" };
        static HashSet<string> CSharp = new HashSet<string> { ".cs" };
        /// <summary>
        /// A HashSet&lt;string&gt; accepts null, so both a null extension and an empty one resolve
        /// to "Normal Text File". This is the answer for a file name with no extension.
        /// </summary>
        static HashSet<string> NormalText = new HashSet<string> { null, "", ".txt", ".text", ".wtx", ".log", ".asc", ".doc", ".diz", ".nfo", ".csv" };
        static HashSet<string> JavaScript = new HashSet<string> { ".js", ".jse", ".jsm", ".as" };
        static HashSet<string> Java = new HashSet<string> { ".java" };
        static HashSet<string> WebSource = new HashSet<string> { ".html", ".htm", ".asp", ".aspx", ".shtml", ".htd", ".xhtml", ".php", ".php3", ".phtml", ".htt", ".cfm", ".tpl", ".dtd", ".hta", ".htc" };
        static HashSet<string> XMLDocument = new HashSet<string> { ".xml", ".xsl", ".rss", ".svg", ".xul", ".xsd", ".xslt", ".axl", ".rdf", ".xaml" };
        static HashSet<string> CssStyleSheet = new HashSet<string> { ".css" };
        static HashSet<string> CCPlusPlus = new HashSet<string> { ".c", ".cpp", ".cxx", ".cc", ".h", ".hpp", ".hxx", ".hh", ".m", ".mm", ".idl", ".inl", ".odl" };
        static HashSet<string> ResourceScript = new HashSet<string> { ".rc", ".rc2", ".rct", ".rh", ".r", ".dlg", ".resx" };
        static HashSet<string> MakeFiles = new HashSet<string> { ".mak", ".make", ".mk", ".dsp" };
        static HashSet<string> VisualBasic = new HashSet<string> { ".vb", ".bas", ".frm", ".cls", ".ctl", ".pag", ".dsr", ".dob" };
        static HashSet<string> PascalSourceCode = new HashSet<string> { ".pas", ".dpr", ".dpk", ".dfm", ".inc", ".pp" };
        static HashSet<string> AssemblyScript = new HashSet<string> { ".asm" };
        static HashSet<string> SQLQuery = new HashSet<string> { ".sql" };
        static HashSet<string> PerlScript = new HashSet<string> { ".pl", ".pm", ".cgi", ".pod" };
        static HashSet<string> PythonScript = new HashSet<string> { ".py", ".pyw" };
        static HashSet<string> ConfigurationFile = new HashSet<string> { ".ini", ".inf", ".reg", ".cfg", ".properties", ".oem", ".sif", ".url", ".sed", ".theme", ".config", ".settings" };
        static HashSet<string> ApacheConfigFile = new HashSet<string> { ".conf", ".htaccess" };
        static HashSet<string> PowerShell = new HashSet<string> { ".ps1", ".psd1", ".psm1" };
        static HashSet<string> BatchFile = new HashSet<string> { ".bat", ".cmd" };
        static HashSet<string> DiffFile = new HashSet<string> { ".diff", ".patch" };
        static HashSet<string> ProjectFile = new HashSet<string> { ".csproj", ".vcproj", ".vbproj", ".sln", ".suo" };
        static HashSet<string> ExcelFile = new HashSet<string> { ".xls" };
        static HashSet<string> JsonFile = new HashSet<string> { ".json" };

        /// <summary>
        /// Static fields are initialized in textual order, so this one is set last. That order does
        /// not matter here, because the constructor reads no other field.
        /// </summary>
        private static readonly FileTypes _instance = new FileTypes();
    }

}
