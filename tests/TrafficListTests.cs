/*
 * Tests the main list of traffic requestors: the health panel's color, the section, organization
 * and pending lines, and host and program lines. They also cover lines appended to the feed, the
 * category filter boxes and their saved flags, and names for local, gateway, DNS, private and
 * multicast addresses. Further checks cover how a group table combines its members' categories,
 * and a separate run of Gui.exe, driven through xdotool, that shows a trial-expired window and
 * ends when it is clicked.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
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

            // No traffic.txt exists yet, so the panel starts red and the list is empty.
            Refresh();
            var panel = (HealthMonitor)Get(Form, "panel1");
            Assert.Equal(Color.Red, panel.ColorStart);
            Assert.Empty(Lines());

            Feed(Updater + "|198.51.100.7");
            Refresh();
            // Compared with FromArgb because Color equality also compares names, so named Blue
            // would not equal this color.
            Assert.Equal(Color.FromArgb(0, 0, 255), panel.ColorStart);
            Assert.Contains("198.51.100.7", Lines());
        }

        [Fact]
        public void TrafficList_SectionsOrganizationsProcessing_AndNewLines()
        {
            KeepBrowsers(Firefox);
            // Each line is program, host and IP, or program and IP alone; one line is a browser's
            // loopback connection.
            Feed(Firefox + "|www.example.com|203.0.113.10",
                 Updater + "|mail.example.com|203.0.113.11",
                 Updater + "|198.51.100.7",
                 Firefox + "|127.0.0.1",
                 Updater + "|pending.example.org|203.0.113.12");
            // Only the bare domain's answer names the organization; pending.example.org and the
            // loopback get no answer.
            Answers("www.example.com|reputation=80",
                    "mail.example.com|reputation=80",
                    "example.com|reputation=80|organization=Example Inc",
                    "198.51.100.7|isp=Example ISP|country=Freedonia|city=Fredville|state=North");
            Open();

            // Example Inc appears twice: once under browser traffic for www and once under other
            // applications for mail.
            WaitFor(() => Lines().Count(l => l == "Example Inc") == 2 && Lines().Contains("Example ISP"));
            var lines = Lines();
            Assert.Equal("Browser Traffic", lines[0]);
            Assert.Equal("Example Inc", lines[1]);
            Assert.Equal("Other Applications", lines[2]);
            // The pending line comes after the organization lines.
            Assert.True(lines.IndexOf("Processing") > 2);
            Assert.Contains("Example.org—pending", lines);
            // The loopback connection is not listed in any form.
            Assert.DoesNotContain(lines, l => l.Contains("127.0.0.1") || l.Contains("Loopback"));

            // the non-browser program shows under its hosts, the browser nowhere
            Click("Example ISP", System.Windows.Forms.MouseButtons.Right);
            lines = Lines();
            // Each of the program's hosts has the program line directly below it.
            Assert.Equal("updater", lines[lines.IndexOf("198.51.100.7") + 1]);
            Assert.Equal("updater", lines[lines.IndexOf("Example.org—pending") + 1]);
            Assert.DoesNotContain("firefox", lines);

            // Tab-separated like Feed's output and ending in a newline; a plain Refresh picks it
            // up.
            File.AppendAllText("traffic.txt", Updater + "\t198.51.100.99\n");
            Refresh();
            Assert.Contains("198.51.100.99", Lines());
        }
    
        [Fact]
        public void ReputationFilter_HidesCategories_KeptInSettings()
        {
            KeepBrowsers(Firefox);
            Feed(Updater + "|www.good.com", Updater + "|www.pending.com", Updater + "|198.51.100.7");
            Answers("www.good.com|reputation=80", "good.com|reputation=80|organization=Good");
            Open();
            WaitForLine("Good");
            Assert.Contains("Processing", Lines());
            Assert.Contains("Direct IP", Lines());

            var medium = (CheckBox)Get(Form, "checkBoxMedium");
            var high = (CheckBox)Get(Form, "checkBoxHigh");
            // Clearing Medium also hides the pending and direct-IP lines and their section header
            // line, and the saved filter loses both Medium and Reset.
            medium.Checked = false;
            Assert.Equal(new[] { "Other Applications", "Good" }, Lines());
            Assert.Equal(ReputationCategory.Low | ReputationCategory.High | ReputationCategory.Unknown,
                UserSettings.Read().DisplayFilter);

            // With both Medium and High cleared, nothing is listed, not even a section header.
            high.Checked = false;
            Assert.Empty(Lines());
            medium.Checked = true;
            Assert.Contains("Direct IP", Lines());
            Assert.DoesNotContain("Good", Lines());
            // Checking Medium again restores both the Medium and Reset flags.
            Assert.Equal(ReputationCategory.Low | ReputationCategory.Medium | ReputationCategory.Reset | ReputationCategory.Unknown,
                UserSettings.Read().DisplayFilter);
        }

        [Fact]
        public void HostNames_LocalGatewayDnsMulticastPrivate_DnsStaysAllowed()
        {
            // Takes the first IPv4 address, gateway and DNS server of this machine's Ethernet
            // adapters; First throws if any is missing.
            var props = NetworkInterface.GetAllNetworkInterfaces()
                .Where(a => a.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                .Select(a => a.GetIPProperties()).ToList();
            var local = props.SelectMany(p => p.UnicastAddresses).First(u => u.Address.AddressFamily == AddressFamily.InterNetwork).Address;
            var gateway = props.SelectMany(p => p.GatewayAddresses).First(g => g.Address.AddressFamily == AddressFamily.InterNetwork).Address;
            var dns = props.SelectMany(p => p.DnsAddresses).First(d => d.AddressFamily == AddressFamily.InterNetwork);
            KeepBrowsers(Firefox);
            Feed(Updater + "|" + local, Updater + "|" + gateway, Updater + "|" + dns,
                 Updater + "|192.168.1.10", Updater + "|224.0.0.251", Updater + "|224.0.1.1");
            Open();
            Refresh();
            Assert.Contains("This PC—IPv4 Address 1", Lines());
            Assert.Contains("Internet Gateway—IPv4 Address 1", Lines());
            Assert.Contains("DNS Server—IPv4 Address 1", Lines());
            Assert.Contains("Local Device", Lines());
            Assert.Contains("Link Multicast", Lines());
            Assert.Contains("Global Multicast", Lines());

            // After a left click, the DNS server line stays Allow while the Local Device line
            // becomes Block.
            Click("DNS Server—IPv4 Address 1");
            Refresh();
            Assert.Equal(FilterStatus.Allow, Item<TrafficRequestor>("DNS Server—IPv4 Address 1").Status);
            Click("Local Device");
            Refresh();
            Assert.Equal(FilterStatus.Block, Item<TrafficRequestor>("Local Device").Status);
        }

        [Fact]
        public void TableCategory_ResetAndUnknownCountAsMedium_LowestWins()
        {
            // Builds a bare requestor whose reputation field carries the category value itself.
            TrafficRequestor TR(string host, ReputationCategory category)
            {
                var info = new TRInfo { handle = new TRHandle(host), reputation = (uint)category };
                return new TrafficRequestor(info, 0, null, 0, null, null, false);
            }
            var table = new TRGroupTable();
            table.BindTRWithGroup(TR("a.example.com", ReputationCategory.High));
            Assert.Equal(ReputationCategory.High, table.ReputationCategory);
            // Unknown lowers High to Medium, Reset keeps it at Medium, and Low then wins.
            table.BindTRWithGroup(TR("b.example.com", ReputationCategory.Unknown));
            Assert.Equal(ReputationCategory.Medium, table.ReputationCategory);
            table.BindTRWithGroup(TR("198.51.100.7", ReputationCategory.Reset));
            Assert.Equal(ReputationCategory.Medium, table.ReputationCategory);
            table.BindTRWithGroup(TR("c.example.com", ReputationCategory.Low));
            Assert.Equal(ReputationCategory.Low, table.ReputationCategory);
        }

        [Fact]
        public void TrialExpired_FormOpens_ClosingItEndsTheProgram()
        {
            KeepBrowsers(Firefox);
            Feed(Updater + "|www.example.com", Updater + "|198.51.100.7");
            // Starts the real program in Work, with one kept browser and two feed lines.
            var gui = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(BinDir, "Gui.exe") + "\"")
                { UseShellExecute = false, WorkingDirectory = Work });
            try
            {
                string window = "";
                // Polls up to 100 × 200 ms = 20 s for a window with exactly this title; xdotool
                // prints its id.
                for (int i = 0; i < 100 && window == ""; i++)
                {
                    System.Threading.Thread.Sleep(200);
                    window = Xdotool("search --name \"^Deterrent - Trial expired$\"").Trim();
                }
                Assert.NotEqual("", window);
                Assert.False(gui.HasExited);
                // Clicks at a fixed point inside that window; the program must then exit within 20
                // s.
                Xdotool("mousemove --window " + window + " 160 71 click 1");
                Assert.True(gui.WaitForExit(20000));
            }
            finally
            {
                // Kills the program if it is still running, so a failed assert does not leave it
                // open.
                if (!gui.HasExited)
                    gui.Kill();
            }
        }

        private static string Xdotool(string args)
        {
            var p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true });
            // Reads all of the output before WaitForExit so a full pipe cannot block the child
            // process.
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }
}
