using System;
using System.IO;
using System.Text;
using valdaNia.Core.Helpers;
using valdaNia.IO.Csv.Exceptions;
using Xunit;

namespace valdaNia.Tests.Core
{
    public class CsvDataProviderTests : IDisposable
    {
        private readonly string _file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");

        public void Dispose()
        {
            File.Delete(_file);
        }

        [Fact]
        public void QuotedFieldKeepsDelimiterQuotesAndLineBreak()
        {
            File.WriteAllText(_file, "id,text\r\n7,\"a, \"\"b\"\"\r\nc\",last\r\n", Encoding.Default);
            var provider = new CsvDataProvider { FileName = _file };

            Assert.Equal(2, provider.FieldCount);
            Assert.Equal("text", provider.GetFieldValue(1));

            provider.CurrentRecordIndex = 1;
            Assert.Equal(3, provider.FieldCount);
            Assert.Equal("a, \"b\"\r\nc", provider.GetFieldValue(1));
            Assert.Equal("last", provider.GetFieldValue(2));
        }

        [Fact]
        public void UnclosedQuoteIsMalformed()
        {
            File.WriteAllText(_file, "1,\"never closed\r\n2,x\r\n", Encoding.Default);

            Assert.Throws<MalformedCsvException>(() => new CsvDataProvider { FileName = _file });
        }
    }
}
