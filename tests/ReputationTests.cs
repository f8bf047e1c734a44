/*
 * Checks how answers in reputation.txt turn the listed hosts and IPs into organization groups with
 * reputation categories, and where the numeric category bounds lie. It also checks that unanswered
 * lookups stay pending and are asked again, that server messages are stored and shown once, that
 * the expired state stops lookups without storing a message, and how host names split into domain
 * and subdomain.
 */
using System.IO;
using System.Linq;
using Gui;
using TtcCommon;
using Xunit;

namespace Tests
{
    public class ReputationTests : GuiTest
    {
        [Fact]
        public void Lookups_GroupUnderOrganizationsByCategory()
        {
            KeepBrowsers(Firefox);
            Feed(Firefox + "|www.good.com", Firefox + "|www.fair.com", Firefox + "|www.odd.com");
            // Each host's own answer gives its score, and the bare domain's answer adds the
            // organization name.
            Answers("www.good.com|reputation=80", "good.com|reputation=80|organization=Good",
                    "www.fair.com|reputation=20", "fair.com|reputation=20|organization=Fair",
                    "www.odd.com|reputation=50", "odd.com|reputation=50|organization=Odd");
            Open();
            WaitFor(() => new[] { "Good", "Fair", "Odd" }.All(Lines().Contains));

            // Scores 80, 20 and 50 give High, Medium and Medium: 50 falls in Unknown (40 to 60),
            // which a group table counts as Medium.
            Assert.Equal(ReputationCategory.High, Item<Organization>("Good").GroupTable.ReputationCategory);
            Assert.Equal(ReputationCategory.Medium, Item<Organization>("Fair").GroupTable.ReputationCategory);
            Assert.Equal(ReputationCategory.Medium, Item<Organization>("Odd").GroupTable.ReputationCategory);
            // Medium organizations come before High ones
            Assert.True(Lines().IndexOf("Good") > Lines().IndexOf("Odd"));

            // Once Odd's members are listed, its host line keeps its own category: 50 is Unknown.
            Click("Odd", System.Windows.Forms.MouseButtons.Right);
            Assert.Equal(ReputationCategory.Unknown, Item<TrafficRequestor>("Odd.com").ReputationCategory);
        }

        [Fact]
        public void CategoryBounds()
        {
            // Each edge is tested on both sides: below 0 is Low, 0 to 39 Medium, 40 to 60 Unknown,
            // above 60 High.
            Assert.Equal(ReputationCategory.Low, new Reputation(-1).Category);
            Assert.Equal(ReputationCategory.Medium, new Reputation(0).Category);
            Assert.Equal(ReputationCategory.Medium, new Reputation(39).Category);
            Assert.Equal(ReputationCategory.Unknown, new Reputation(40).Category);
            Assert.Equal(ReputationCategory.Unknown, new Reputation(60).Category);
            Assert.Equal(ReputationCategory.High, new Reputation(61).Category);
        }

        [Fact]
        public void FailedOrEmptyLookups_StayPending_AndAreAskedAgain()
        {
            KeepBrowsers(Firefox);
            Feed(Updater + "|www.late.com", Updater + "|198.51.100.8", Updater + "|198.51.100.9");
            Answers("198.51.100.9");
            Open();
            Refresh();
            Assert.Equal("Other Applications", Lines()[0]);
            Assert.Contains("Direct IP", Lines());
            // A pending host is shown as its domain and subdomain joined by a dash.
            Assert.Contains("Late.com—www", Lines());
            System.Threading.Thread.Sleep(500);
            Refresh();
            Assert.Contains("Processing", Lines());
            Assert.Contains("198.51.100.9", Lines());

            // Once answers arrive, the earlier failed and empty lookups are asked again and
            // resolve into groups, so the pending lines go away.
            Answers("www.late.com|reputation=80", "late.com|reputation=80|organization=Late",
                    "198.51.100.8|isp=Late ISP", "198.51.100.9|isp=Empty ISP");
            WaitFor(() => new[] { "Late", "Late ISP", "Empty ISP" }.All(Lines().Contains));
            Assert.DoesNotContain("Processing", Lines());
            Assert.DoesNotContain("Direct IP", Lines());
        }

        [Fact]
        public void ServerMessages_KeptOnce_ShownOnce()
        {
            KeepBrowsers(Firefox);
            Feed(Updater + "|198.51.100.8", Updater + "|198.51.100.9");
            // Two answers carry the same message text.
            Answers("198.51.100.8|isp=A|message=Hello", "198.51.100.9|isp=B|message=Hello");
            Open();
            WaitFor(() => Lines().Contains("A") && Lines().Contains("B"));
            // The message table keeps one entry for the repeated text.
            Assert.Equal(new[] { "Hello" }, App.Instance.MessageTable.Items.Keys);

            var shown = 0;
            // Any visible form other than the main window counts as the message box; each one is
            // counted and closed.
            WhenOpen<System.Windows.Forms.Form>(box => { shown++; box.Close(); });
            Call(Form, "ShowMessages");
            // A second call shows nothing new, so the stored message is shown only once.
            Call(Form, "ShowMessages");
            Assert.Equal(1, shown);
            // An ordinary message does not set the expired flag.
            Assert.False(((ReputationTable)Get(Form, "_reputationTable")).IsExpiredMsgReceived);
        }

        [Fact]
        public void Expired_IsNoMessage_ButStopsTheLookups()
        {
            NativeServices2.Subscribed = false;
            // A table on its own, with no window, started while not subscribed.
            var table = new ReputationTable();
            table.StartWorkers();
            // Returns null at once for a handle with no answer yet, while the workers keep
            // running.
            Assert.Null(table.GetTRReputation(new TRHandle("198.51.100.8")));
            // Waits up to 100 × 50 ms = 5 s for the flag; the workers are stopped before the
            // asserts.
            for (int i = 0; i < 100 && !table.IsExpiredMsgReceived; i++)
                System.Threading.Thread.Sleep(50);
            table.StopWorkers();
            Assert.True(table.IsExpiredMsgReceived);
            Assert.Empty(App.Instance.MessageTable.Items);
        }

        [Fact]
        public void TwoTierSuffixes_SplitAsOneDomain()
        {
            string domain, sub;
            // Before LoadTables only the last two labels form the domain, so this host yields
            // "Com.au".
            TRBase.CrackHostName("www.example.com.au", out domain, out sub);
            Assert.Equal("Com.au", domain);

            App.Instance.LoadTables();
            // After LoadTables a two-tier suffix stays with its name: "Example.com.au" with
            // subdomain "shop". The domain starts with a capital letter, and a bare domain gives
            // an empty subdomain.
            TRBase.CrackHostName("shop.example.com.au", out domain, out sub);
            Assert.Equal("Example.com.au", domain);
            Assert.Equal("shop", sub);
            TRBase.CrackHostName("www.bbc.co.uk", out domain, out sub);
            Assert.Equal("Bbc.co.uk", domain);
            TRBase.CrackHostName("www.example.com", out domain, out sub);
            Assert.Equal("Example.com", domain);
            TRBase.CrackHostName("example.com", out domain, out sub);
            Assert.Equal("Example.com", domain);
            Assert.Equal("", sub);
        }

        [Fact]
        public void TwoTierSuffixes_ShareTheDomainLine()
        {
            KeepBrowsers(Firefox);
            Feed(Updater + "|shop.example.com.au", Updater + "|www.example.com.au");
            Answers("shop.example.com.au|reputation=80", "www.example.com.au|reputation=80",
                    "example.com.au|reputation=80|organization=Aussie");
            Open();
            WaitForLine("Aussie");
            // Opens the organization, then the domain, so its program and subdomain lines appear
            // below it.
            Click("Aussie", System.Windows.Forms.MouseButtons.Right);
            Click("Example.com.au", System.Windows.Forms.MouseButtons.Right);
            var lines = Lines();
            // The five lines after the organization start are the domain, the program, then each
            // subdomain with a capital first letter.
            Assert.Equal(new[] { "Aussie", "Example.com.au", "updater", "Shop", "Www" }, lines.Skip(lines.IndexOf("Aussie")).Take(5));
        }
    }
}
