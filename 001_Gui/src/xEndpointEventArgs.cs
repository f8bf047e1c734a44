using System;
using WelterixCommon.Data;

namespace Gui
{
    public delegate void xEndpointEventHandler(object sender, xEndpointEventArgs e);

    public class xEndpointEventArgs : EventArgs
    {
        public String sourceIpAddress;
        public String destIpAddress;
    }
}
