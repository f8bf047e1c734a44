using System;
using WelterixCommon.Data;

namespace Gui
{
    public delegate void xBaseLineEventHandler(Object sender, xBaseLineEventArgs e);

    public class xBaseLineEventArgs : EventArgs
    {
    }
}
