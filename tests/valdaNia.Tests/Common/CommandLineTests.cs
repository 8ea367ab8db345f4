using System;
using valdaNia.WinUI.Common.CommandLine;
using Xunit;

namespace valdaNia.Tests.Common
{
    public class CommandLineTests
    {
        [Fact]
        public void Parse_FillsSwitchesAliasesAndTypedValues()
        {
            // The program passes its whole command line, its own path first.
            var args = new CommandLineArgs();
            new CommandLineParser("\"C:\\Program Files\\valdaNia\\valdaNia.Sidebar.exe\" -m \"my macro.iim\" -loop 3 /kiosk -s -title:Run -unknown x", args).Parse();

            Assert.Equal("my macro.iim", args.Macro);
            Assert.Equal(3, args.Loop);
            Assert.True(args.KioskMode);
            Assert.True(args.Silent);
            Assert.Equal("Run", args.CustomTitle);
            Assert.False(args.Tray);
            Assert.Null(args.Playlist);
        }

        [Fact]
        public void Parse_FillsEachArgumentsObjectWithItsOwnSwitches()
        {
            const string line = "run.exe -pipeUuid 1234 -authorizeAll -macro a.iim";
            var api = new ApiCommandArgs();
            var play = new ApiPlayArgs();
            new CommandLineParser(line, api).Parse();
            new CommandLineParser(line, play).Parse();

            Assert.Equal("1234", api.PipeUuid);
            Assert.True(api.AuthorizeAll);
            Assert.Null(api.CreatorUuid);
            Assert.Equal("a.iim", play.Macro);
        }

        [Theory]
        [InlineData("run.exe -loop many")]
        [InlineData("run.exe -timeout")]
        public void Parse_BadOrMissingValue_ThrowsNamingTheSwitch(string line)
        {
            var ex = Assert.Throws<ArgumentException>(() => new CommandLineParser(line, new CommandLineArgs()).Parse());
            Assert.Contains(line.Contains("loop") ? "-loop" : "-timeout", ex.Message);
        }
    }
}
