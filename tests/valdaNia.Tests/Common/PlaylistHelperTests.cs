using System.IO;
using valdaNia.WinUI.Common.Helpers;
using Xunit;

namespace valdaNia.Tests.Common
{
    public class PlaylistHelperTests
    {
        [Fact]
        public void ParsePlaylist_JsonFile_GivesItsMacrosAndLoops()
        {
            string path = Path.Combine(Path.GetTempPath(), "valdaNia-playlist-" + Path.GetRandomFileName() + ".json");
            File.WriteAllText(path, "[{\"Macro\":\"\\\"first.iim\\\"\",\"Loop\":2},{\"Macro\":\"second.iim\",\"Loop\":1}]");
            try
            {
                var playlist = PlaylistHelper.ParsePlaylist(path);

                Assert.Equal(2, playlist.Items.Count);
                Assert.Equal("first.iim", playlist.Items[0].Macro);
                Assert.Equal(2, playlist.Items[0].Loop);
                Assert.Equal("second.iim", playlist.Items[1].Macro);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
