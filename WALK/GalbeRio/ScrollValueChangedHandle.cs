/*
 * Handler signature taking a sender and ScrollValueChangedEventArgs for value-change
 * notifications.
 */
namespace GalbeRio
{
    public delegate void ScrollValueChangedHandle(object sender, ScrollValueChangedEventArgs e);
}
