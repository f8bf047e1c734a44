/*
 * Event data holding an alternative-action flag and a Point location, both set by the constructor
 * into public fields, with a matching handler delegate.
 */
using System;
using System.Drawing;

namespace Gui
{
    public delegate void xClickEventHandler(object sender, xClickEventArgs e);

    public class xClickEventArgs : EventArgs
    {
        public bool AlternativeAction;
        public Point Location;

        public xClickEventArgs(bool alternativeAction, Point location)
        {
            AlternativeAction = alternativeAction;
            Location = location;
        }
    }
}
