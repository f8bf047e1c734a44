using System;
using WelterixCommon.Data;

namespace Gui
{
    public delegate void xClickEventHandler(object sender, xClickEventArgs e);

    public class xClickEventArgs : EventArgs
    {
        public bool Left;
    }
}
