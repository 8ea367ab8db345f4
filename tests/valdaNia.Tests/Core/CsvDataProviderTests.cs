using System;
using System.IO;
using System.Text;
using valdaNia.Core.Helpers;
using valdaNia.Core.Logic;
using valdaNia.IO.Csv.Exceptions;
using Xunit;

namespace valdaNia.Tests.Core
{
    [Collection("MacroManager")]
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
        public void TheSameRelativeNameKeepsTheRecordAndAnEmptyNameClosesTheFile()
        {
            string name = Path.GetRandomFileName() + ".csv";
            string file = Path.Combine(MacroManager.Instance.Directories.FolderDataSources, name);
            File.WriteAllText(file, "a,b\r\nc,d\r\ne,f\r\n", Encoding.Default);
            try
            {
                var provider = new CsvDataProvider { FileName = name, CurrentRecordIndex = 2 };
                provider.FileName = name;
                Assert.Equal("e", provider.GetFieldValue(0));

                provider.FileName = "";
                Assert.Equal(0, provider.FieldCount);
                Assert.Null(provider.GetFieldValue(0));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void UnclosedQuoteIsMalformed()
        {
            File.WriteAllText(_file, "1,\"never closed\r\n2,x\r\n", Encoding.Default);

            Assert.Throws<MalformedCsvException>(() => new CsvDataProvider { FileName = _file });
        }
    }
}
