using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GalbeRio
{
    /// <summary>
    /// Raised with the scroll bar's changed value.
    /// </summary>
    public delegate void ScrollValueChangedHandle(object sender, ScrollValueChangedEventArgs e);
}
