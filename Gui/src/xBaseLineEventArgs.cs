/*
 * Event data carrying a BaseLine, an Organization and an alternate-action flag, all set by the
 * constructor into public fields; the delegate passes the sender plus this data.
 */
using System;

namespace Gui
{
    public delegate void xBaseLineEventHandler(Object sender, xBaseLineEventArgs e);

    public class xBaseLineEventArgs : EventArgs
    {
        public BaseLine Line;
        public Organization Org;
        public bool AltAction;

        public xBaseLineEventArgs(BaseLine line, Organization org, bool altAction)
        {
            Line = line;
            Org = org;
            AltAction = altAction;
        }
    }
}
