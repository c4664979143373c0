/*
 * Handler signature taking a sender and plain EventArgs, with no extra data.
 */
using System;

namespace GalbeRio
{
    public delegate void ScrollBarMouseupHandle(object sender, EventArgs eventArgs);
}
