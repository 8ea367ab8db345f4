using valdaNia.Core.Helpers;
using Xunit;

namespace valdaNia.Tests.Core
{
    /// <summary>
    /// The macro language writes a space as &lt;SP&gt;, a carriage return as &lt;BR&gt; and a line
    /// feed as &lt;LF&gt;, or puts the value in double quotes with \" inside.
    /// </summary>
    public class MacroTextTests
    {
        [Fact]
        public void QuotedValueLosesItsQuotesOnlyWhenAsked()
        {
            const string text = "\"say \\\"hi\\\"<SP>now\"";

            Assert.Equal("say \"hi\" now", StringUtils.RestoreReservedCharacters(text));
            Assert.Equal("\"say \\\"hi\\\" now\"", StringUtils.RestoreReservedCharacters(text, false));
        }

        [Fact]
        public void WrittenValueReadsBackUnchanged()
        {
            const string value = "a b\r\nc \"d\" \\e";

            Assert.Equal(value, StringUtils.RestoreReservedCharacters(StringUtils.ReplaceReservedCharacters(value), false));
            Assert.Equal("Hello big\rworld\n", StringUtils.RestoreReservedCharacters("Hello<SP>big<br>world<Lf>", false));
            Assert.Equal(value, StringUtils.DequoteString(StringUtils.EnquoteString(value)));
            Assert.Equal("plain", StringUtils.EnquoteString("plain"));
        }
    }
}
