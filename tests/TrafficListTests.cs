using System.Drawing;
using System.IO;
using System.Linq;
using Gui;
using TtcCommon;
using Xunit;

namespace Tests
{
    public class TrafficListTests : GuiTest
    {
        [Fact]
        public void Start_OpensControl_HealthRedWithoutFeed_BlueWithIt()
        {
            KeepBrowsers(Firefox);
            Open();
            Assert.Equal("Control", Form.Text);

            Refresh();
            var panel = (HealthMonitor)Get(Form, "panel1");
            Assert.Equal(Color.Red, panel.ColorStart);
            Assert.Empty(Lines());

            Feed(Updater + "|198.51.100.7");
            Refresh();
            Assert.Equal(Color.FromArgb(0, 0, 255), panel.ColorStart);
            Assert.Contains("198.51.100.7", Lines());
        }

        [Fact]
        public void TrafficList_SectionsOrganizationsProcessing_AndNewLines()
        {
            KeepBrowsers(Firefox);
            Feed(Firefox + "|www.example.com|203.0.113.10",
                 Updater + "|mail.example.com|203.0.113.11",
                 Updater + "|198.51.100.7",
                 Firefox + "|127.0.0.1",
                 Updater + "|pending.example.org|203.0.113.12");
            Answers("www.example.com|reputation=80",
                    "mail.example.com|reputation=80",
                    "example.com|reputation=80|organization=Example Inc",
                    "198.51.100.7|isp=Example ISP|country=Freedonia|city=Fredville|state=North");
            Open();

            WaitFor(() => Lines().Count(l => l == "Example Inc") == 2 && Lines().Contains("Example ISP"));
            var lines = Lines();
            Assert.Equal("Browser Traffic", lines[0]);
            Assert.Equal("Example Inc", lines[1]);
            Assert.Equal("Other Applications", lines[2]);
            Assert.True(lines.IndexOf("Processing") > 2);
            Assert.Contains("Example.org—pending", lines);
            Assert.DoesNotContain(lines, l => l.Contains("127.0.0.1") || l.Contains("Loopback"));

            // the non-browser program shows under its domain and under its host, the browser nowhere
            Click("Example ISP", System.Windows.Forms.MouseButtons.Right);
            lines = Lines();
            Assert.Equal("updater", lines[lines.IndexOf("198.51.100.7") + 1]);
            Assert.Equal("updater", lines[lines.IndexOf("Example.org—pending") + 1]);
            Assert.DoesNotContain("firefox", lines);

            File.AppendAllText("traffic.txt", Updater + "\t198.51.100.99\n");
            Refresh();
            Assert.Contains("198.51.100.99", Lines());
        }
    }
}
