using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// ListView that paints through a back buffer, so frequent refreshes do not flicker.
    /// </summary>
    public class DoubleBufferListView : ListView
    {
        public DoubleBufferListView()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }
    }
}
