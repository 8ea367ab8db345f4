using System;
using System.IO;
using valdaNia.Core.Entities;
using valdaNia.Core.Entities.Enums;
using Xunit;

namespace valdaNia.Tests.Core
{
    /// <summary>A new macro in the macro folder (as the recorder makes one) gets a name no other file has.</summary>
    public class MacroNodeTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "valdaNia-macros-" + Guid.NewGuid().ToString("N"));

        public MacroNodeTests()
        {
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "a.iim"), "URL GOTO=about:blank");
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void NewMacroNameIsNumberedPastAnExistingFileAndKeepsItsDots()
        {
            var root = new MacroNode(_folder);

            Assert.Equal("a(1).iim", root.AppendChild("a.iim", MacroNodeType.Macro).Name);
            Assert.Equal("v1.2.iim", root.AppendChild("v1.2.iim", MacroNodeType.Macro).Name);
        }
    }
}
