/*
 * Turns a list of playlist items into a JSON string with JavaScriptSerializer, one object per
 * item, each holding its macro and loop values.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace valdaNiaEditor.Playlist
{
    [Serializable()]
    public class JSONPlaylistSerializer
    {
        string serializedResult;

        /// <summary>
        /// If serialization throws an IOException, a dialog is shown and the last stored result is
        /// returned, which is null on the first call; other exceptions propagate to the caller.
        /// </summary>
        public string SavePlaylist(List<PlaylistItem> playlist) {
            JavaScriptSerializer js = new JavaScriptSerializer();

            try {
                serializedResult = js.Serialize(playlist);
            } catch (System.IO.IOException e) {
                DialogBox.Show(String.Format("Exception {0} occurred: {1}", e.GetType().Name, e.Message), "valdaNia Editor", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            return serializedResult;
        }

    }

    public class PlaylistItem
    {
        public String macro { get; set; }
        public int loop { get; set; }
    }
}
