/*
 * Event data for a TrafficEndpoint with an alternate-action flag and a Point location. The
 * constructor sets only these three, so sourceIpAddress and destIpAddress stay null until
 * assigned.
 */
using System;
using System.Drawing;

namespace Gui
{
    public delegate void xEndpointEventHandler(object sender, xEndpointEventArgs e);

    public class xEndpointEventArgs : EventArgs
    {
        public String sourceIpAddress;
        public String destIpAddress;
        public TrafficEndpoint TE;
        public bool AltAction;
        public Point Location;

        public xEndpointEventArgs(TrafficEndpoint te, bool altAction, Point location)
        {
            TE = te;
            AltAction = altAction;
            Location = location;
        }
    }
}
