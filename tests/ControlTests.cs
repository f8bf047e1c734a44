/*
 * Clicks lines of the main window's list and checks filter status, blocked organizations and which
 * lines show. Each test feeds traffic and reputation answers and opens the window. It waits until
 * the organization lines appear, expands them with right clicks, then asserts on the texts from
 * Lines() and on the items behind them.
 */
using System.Linq;
using System.Windows.Forms;
using Gui;
using TtcCommon;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Clicks on the list: hosts, endpoints, organizations and processes.
    /// </summary>
    public class ControlTests : GuiTest
    {
        private void OpenExample()
        {
            KeepBrowsers(Firefox);
            Feed(Firefox + "|www.example.com|203.0.113.10",
                 Firefox + "|mail.example.com|203.0.113.11",
                 Updater + "|198.51.100.7");
            Answers("www.example.com|reputation=80",
                    "mail.example.com|reputation=80",
                    "example.com|reputation=80|organization=Example Inc|city=Springfield|state=Oregon|country=Freedonia",
                    "198.51.100.7|isp=Example ISP|country=Freedonia|city=Fredville|state=North",
                    "203.0.113.10|isp=Hosting Co|country=Sylvania|city=Sylvan|state=West");
            Open();
            // The organization lines appear only after the reputation answers arrive, so clicking
            // earlier would find nothing.
            WaitFor(() => Lines().Contains("Example Inc") && Lines().Contains("Example ISP"));
            Click("Example Inc", MouseButtons.Right);
            Click("Example ISP", MouseButtons.Right);
        }

        /// <summary>
        /// This gives the status of the TrafficRequestor item on the line with this text.
        /// </summary>
        private FilterStatus StatusOf(string line)
        {
            return Item<TrafficRequestor>(line).Status;
        }

        [Fact]
        public void BlockOrAllow_DomainBlocksMembers_MemberOverrides_HostToggles()
        {
            OpenExample();
            Assert.Equal(FilterStatus.Allow, StatusOf("Example.com"));

            Click("Example.com");
            Assert.Equal(FilterStatus.Block, StatusOf("Example.com"));
            // The domain line is not expanded yet, so its members are not listed.
            Assert.DoesNotContain("Www", Lines());

            Click("Example.com", MouseButtons.Right);
            // Once the domain is expanded, both members show the domain's Block.
            Assert.Equal(FilterStatus.Block, StatusOf("Www"));
            Assert.Equal(FilterStatus.Block, StatusOf("Mail"));

            // A member click changes only that member. Mail still shows Block.
            Click("Www");
            Assert.Equal(FilterStatus.Allow, StatusOf("Www"));
            Assert.Equal(FilterStatus.Block, StatusOf("Mail"));
            Click("Www");
            Assert.Equal(FilterStatus.Block, StatusOf("Www"));

            Click("Example.com");
            // After the domain is switched back to Allow, Www shows Allow even though it was
            // toggled on its own above.
            Assert.Equal(FilterStatus.Allow, StatusOf("Www"));
            Click("Mail");
            Assert.Equal(FilterStatus.Block, StatusOf("Mail"));
            Assert.Equal(FilterStatus.Allow, StatusOf("Www"));

            // A plain IP belongs to no domain, so a click toggles its own status.
            Click("198.51.100.7");
            Assert.Equal(FilterStatus.Block, StatusOf("198.51.100.7"));
            Click("198.51.100.7");
            Assert.Equal(FilterStatus.Allow, StatusOf("198.51.100.7"));
        }

        [Fact]
        public void RightClick_DomainShowsEndpoints_IPShowsGeolocation()
        {
            OpenExample();
            Click("Example.com", MouseButtons.Right);
            // Expanding the domain shows its members but not their endpoints.
            Assert.DoesNotContain("203.0.113.10", Lines());

            Click("Www", MouseButtons.Right);
            var lines = Lines();
            Assert.Equal("203.0.113.10", lines[lines.IndexOf("Www") + 1]);
            Click("Www", MouseButtons.Right);
            Assert.DoesNotContain("203.0.113.10", Lines());

            Click("198.51.100.7", MouseButtons.Right);
            lines = Lines();
            var ip = lines.IndexOf("198.51.100.7");
            // Skip(ip + 2) passes over the IP line and the line after it. The city and state line
            // comes before the country line.
            Assert.Equal(new[] { "Fredville, North", "Freedonia" }, lines.Skip(ip + 2).Take(2));
            Click("198.51.100.7", MouseButtons.Right);
            Assert.DoesNotContain("Fredville, North", Lines());
        }

        [Fact]
        public void Endpoints_LeftClickBlocks_RightClickShowsGeolocation_OrgLineBlocksOrg()
        {
            OpenExample();
            Click("Example.com", MouseButtons.Right);
            Click("Www", MouseButtons.Right);

            Click("203.0.113.10");
            Assert.True(Item<TrafficEndpoint>("203.0.113.10").IsBlocked);
            Click("203.0.113.10");
            Assert.False(Item<TrafficEndpoint>("203.0.113.10").IsBlocked);

            // The endpoint's geolocation comes from its own reputation lookup, so the test waits
            // for that lookup before it expands the endpoint.
            WaitFor(() => Item<TrafficEndpoint>("203.0.113.10").Reputation != null);
            Click("203.0.113.10", MouseButtons.Right);
            var lines = Lines();
            var te = lines.IndexOf("203.0.113.10");
            // Right under the endpoint come the ISP, then "city, state", then the country.
            Assert.Equal(new[] { "Hosting Co", "Sylvan, West", "Sylvania" }, lines.Skip(te + 1).Take(3));

            // Clicking the ISP line adds it to the app's blocked organizations.
            Click("Hosting Co");
            Assert.True(App.Instance.BlockedOrgs.Contains("Hosting Co"));
            Click("203.0.113.10", MouseButtons.Right);
            Assert.DoesNotContain("Sylvania", Lines());
        }

        [Fact]
        public void Organizations_LeftClickBlocks_RightClickHidesDomains_WhoisLines()
        {
            OpenExample();
            Click("Example Inc");
            Assert.True(App.Instance.BlockedOrgs.Contains("Example Inc"));
            // Blocking the organization gives its domain Block. Unblocking gives Allow again.
            Assert.Equal(FilterStatus.Block, StatusOf("Example.com"));
            Click("Example Inc");
            Assert.False(App.Instance.BlockedOrgs.Contains("Example Inc"));
            Assert.Equal(FilterStatus.Allow, StatusOf("Example.com"));

            Click("Example Inc", MouseButtons.Right);
            Assert.DoesNotContain("Example.com", Lines());
            Click("Example Inc", MouseButtons.Right);
            Assert.Contains("Example.com", Lines());

            // Ctrl + right click sets ShowReputation
            Item<Organization>("Example Inc").ShowReputation = true;
            // The property was set directly, not by a click, so the list must be rebuilt to show
            // the new lines.
            Refresh();
            var lines = Lines();
            // The expected lines are the location, the country, then four "-" lines.
            Assert.Equal(new[] { "Springfield, Oregon", "Freedonia", "-", "-", "-", "-" },
                lines.Skip(lines.IndexOf("Example Inc") + 1).Take(6));
        }

        [Fact]
        public void Processes_ClickAllowsProgramForDomain_OrForResetHost()
        {
            // Here only Updater makes connections, while Firefox is the browser kept. Each host
            // line is then followed by a process line for Updater.
            KeepBrowsers(Firefox);
            Feed(Updater + "|www.example.com|203.0.113.10",
                 Updater + "|www.example.net|203.0.113.20",
                 Updater + "|198.51.100.7");
            Answers("www.example.com|reputation=80",
                    "www.example.net|reputation=80",
                    "example.com|reputation=80|organization=Example Inc",
                    "example.net|reputation=80|organization=Example Net");
            Open();
            WaitFor(() => Lines().Contains("Example Inc") && Lines().Contains("Example Net"));
            Click("Example Inc", MouseButtons.Right);
            Click("Example Net", MouseButtons.Right);

            // This gives the process line that comes right after a host's line.
            ProcessInfoLine Under(string host)
            {
                return (ProcessInfoLine)List.Items[List.Items.IndexOf(Item(host)) + 1];
            }
            // Updater starts blocked for each host.
            Assert.Equal(FilterStatus.Block, Under("Example.com").Info.Status);

            // Allowing the program under Example.com leaves it blocked under Example.net and under
            // the plain IP.
            Click(List.Items.IndexOf(Under("Example.com")));
            Assert.Equal(FilterStatus.Allow, Under("Example.com").Info.Status);
            Assert.Equal(FilterStatus.Block, Under("Example.net").Info.Status);
            Assert.Equal(FilterStatus.Block, Under("198.51.100.7").Info.Status);

            // Allowing under the plain IP does not change Example.net. Clicking the line under
            // Example.com again gives Block once more.
            Click(List.Items.IndexOf(Under("198.51.100.7")));
            Assert.Equal(FilterStatus.Allow, Under("198.51.100.7").Info.Status);
            Assert.Equal(FilterStatus.Block, Under("Example.net").Info.Status);
            Click(List.Items.IndexOf(Under("Example.com")));
            Assert.Equal(FilterStatus.Block, Under("Example.com").Info.Status);
        }
    }
}
