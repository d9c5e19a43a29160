using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ZalraNo.Utils
{
    /// <summary>
    /// A panel that shows the images added to it, each at its natural size and vertically
    /// centred: left-aligned images from the left edge, right-aligned ones from the right edge, in
    /// the order added, with a small gap between them.
    /// </summary>
    public class PicturePanel : Panel
    {
        public enum PicturePanelAlign { Left, Right }

        private const int GAP = 4;
        private readonly List<KeyValuePair<Image, PicturePanelAlign>> images = new List<KeyValuePair<Image, PicturePanelAlign>>();

        public PicturePanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public void AddImage(Image image, PicturePanelAlign align)
        {
            if (image == null)
                return;
            images.Add(new KeyValuePair<Image, PicturePanelAlign>(image, align));
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int left = Padding.Left;
            int right = ClientSize.Width - Padding.Right;
            foreach (KeyValuePair<Image, PicturePanelAlign> kv in images)
            {
                Image img = kv.Key;
                int y = (ClientSize.Height - img.Height) / 2;
                if (kv.Value == PicturePanelAlign.Left)
                {
                    e.Graphics.DrawImage(img, left, y, img.Width, img.Height);
                    left += img.Width + GAP;
                }
                else
                {
                    right -= img.Width;
                    e.Graphics.DrawImage(img, right, y, img.Width, img.Height);
                    right -= GAP;
                }
            }
        }
    }
}
