using System.Drawing;
using System.Windows.Forms;

namespace valdaNiaEditor
{
    /// <summary>
    /// A tooltip that can show a picture. With AutoSize off it takes the given Size and draws the
    /// Image scaled into it; with AutoSize on it is a plain text tooltip.
    /// </summary>
    public class CustomizedToolTip : ToolTip
    {
        public CustomizedToolTip()
        {
            AutoSize = true;
            Size = new Size(100, 100);
            Popup += OnPopup;
            Draw += OnDraw;
        }

        public Image Image { get; set; }
        public bool AutoSize { get; set; }
        public Size Size { get; set; }

        private void OnPopup(object sender, PopupEventArgs e)
        {
            OwnerDraw = !AutoSize && Image != null;
            if (OwnerDraw)
                e.ToolTipSize = Size;
        }

        private void OnDraw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            if (Image != null)
                e.Graphics.DrawImage(Image, new Rectangle(2, 2, e.Bounds.Width - 4, e.Bounds.Height - 4));
        }
    }
}
