using System.Text.RegularExpressions;
using Xunit;

namespace Theater.Tests
{
    // Jobs 1 to 8: 001_TheaterMasterPages, driven over HTTP as a person does in a browser.
    public class Site1Tests
    {
        static readonly DateTime Hamlet = new DateTime(2027, 1, 15), Cats = new DateTime(2027, 2, 12);

        static List<string> Performances(Browser page)
        {
            return Regex.Matches(page.Html, "<h2>(.*?)</h2>").Select(m => m.Groups[1].Value).ToList();
        }

        static Browser Book(Browser page, string performance, DateTime day, string zone, string tickets)
        {
            page.Choose("ddlPerformance", performance).ShowMonth("calPerformDate", day).PickDay("calPerformDate", day).Choose("rblZones", zone);
            page.Form["txtNoOfTickets"] = tickets;
            return page.Post("btnContinue");
        }

        [Fact]
        public void FriendlyUrlServesTheEventsPage()
        {
            var page = new Browser(Browser.Site1).Get("Events");
            Assert.Equal("/Events", page.Url.AbsolutePath);
            Assert.Equal(4, Performances(page).Count);
        }

        [Fact]
        public void EventsListsEveryPerformanceByNameWithItsPicture()
        {
            var page = new Browser(Browser.Site1).Get("Events.aspx");
            Assert.Equal(new[] { "Cats", "Hamlet", "Swan Lake", "The Nutcracker" }, Performances(page));
            Assert.Equal(3, Regex.Matches(page.Html, "src=\"data:image/jpg;base64,/9j/").Count);
            Assert.DoesNotContain("<img", page.Html.Substring(page.Html.IndexOf("The Nutcracker</h2>")));

            page.ShowMonth("calFilterByMonth", Cats).Post("btnFilterByMonth").Post("btnAll");
            Assert.Equal(4, Performances(page).Count);
        }

        [Fact]
        public void FilterByMonthListsThePerformancesOfThatMonth()
        {
            var page = new Browser(Browser.Site1).Get("Events.aspx");
            Assert.Equal(new[] { "Hamlet" }, Performances(page.ShowMonth("calFilterByMonth", Hamlet).Post("btnFilterByMonth")));
            Assert.Equal(new[] { "Cats" }, Performances(page.ShowMonth("calFilterByMonth", Cats).Post("btnFilterByMonth")));
        }

        [Fact]
        public void QueryStringShowsOnePerformance()
        {
            Assert.Equal(new[] { "Swan Lake" }, Performances(new Browser(Browser.Site1).Get("Events.aspx?qsPerformId=3")));
        }

        [Fact]
        public void ReserveOpensReservationWithThePerformanceChosen()
        {
            var page = new Browser(Browser.Site1).Get("Events.aspx").Post("rptEvents$ctl02$btnReserve");
            Assert.Equal("/Reservation-5.aspx", page.Url.AbsolutePath);
            Assert.Equal("3", page.Form["ddlPerformance"]);
            Assert.Equal("60", page.Text("lblBasePrice"));
        }

        [Fact]
        public void ReservationPricesEachPick()
        {
            var page = new Browser(Browser.Site1).Get("Reservation-5.aspx");
            Assert.False(page.Enabled("btnViewDetail"));
            page.Choose("ddlPerformance", "1").Choose("ddlPerformance", "").Choose("ddlPerformance", "1");
            Assert.Equal("50", page.Text("lblBasePrice"));
            Assert.True(page.Enabled("btnViewDetail"));
            page.ShowMonth("calPerformDate", Hamlet);
            Assert.Matches("^(.(?!Green))*background-color:Green[^>]*><a[^>]*>15</a>(.(?!Green))*$", page.Html.Replace("\n", ""));
            page.Choose("rblZones", "1");
            Assert.Equal(("40", "90.0"), (page.Text("lblZonePrice"), page.Text("lblUnitPrice")));
            page.Check("chkMember", true);
            Assert.Equal(("10.0", "80.0"), (page.Text("lblDiscount"), page.Text("lblUnitPrice")));
            page.Choose("rblZones", "3").Check("chkMember", false);
            Assert.Equal(("10", "0", "60"), (page.Text("lblZonePrice"), page.Text("lblDiscount"), page.Text("lblUnitPrice")));
        }

        [Fact]
        public void ContinueNeedsADateThenListsTheBooking()
        {
            var page = new Browser(Browser.Site1).Get("Reservation-5.aspx").Choose("ddlPerformance", "1").Choose("rblZones", "1");
            page.Form["txtNoOfTickets"] = "2";
            page.Post("btnContinue");
            Assert.Contains("alert('Please select a date')", page.Html);
            Assert.Equal("/Reservation-5.aspx", page.Url.AbsolutePath);

            page.ShowMonth("calPerformDate", Hamlet).PickDay("calPerformDate", Hamlet).Post("btnContinue");
            Assert.Equal("/Confirmation-4.aspx", page.Url.AbsolutePath);
            Assert.Matches("^Hamlet, .*Zone: Suite, .*Tickets: 2$", Assert.Single(page.Options("lstMyReservations")));
        }

        [Fact]
        public void ViewDetailAndClear()
        {
            var page = new Browser(Browser.Site1).Get("Reservation-5.aspx").Choose("ddlPerformance", "3").Post("btnViewDetail");
            Assert.Equal("/Events.aspx?qsPerformId=3", page.Url.PathAndQuery);

            page = new Browser(Browser.Site1).Get("Reservation-5.aspx").Choose("ddlPerformance", "3").Choose("rblZones", "2").Check("chkMember", true);
            page.Form["txtNoOfTickets"] = "2";
            page.Post("btnClear");
            Assert.Equal("", page.Form["ddlPerformance"]);
            Assert.False(page.Form.ContainsKey("rblZones") || page.Form.ContainsKey("chkMember"));
            Assert.Equal("", page.Form["txtNoOfTickets"]);
            Assert.All(new[] { "lblBasePrice", "lblZonePrice", "lblDiscount", "lblUnitPrice" }, label => Assert.Equal("", page.Text(label)));
            Assert.Equal("60.0", page.Choose("ddlPerformance", "3").Text("lblUnitPrice"));
        }

        [Fact]
        public void ConfirmationRemovesChangesAddsAndConfirmsBookings()
        {
            var page = Book(new Browser(Browser.Site1).Get("Reservation-5.aspx"), "1", Hamlet, "1", "2").Post("btnAdd");
            Assert.Equal("/Reservation-5.aspx", page.Url.AbsolutePath);
            Book(page, "2", Cats, "3", "4");
            Assert.False(page.Enabled("btnRemove") || page.Enabled("btnChange"));

            page.Choose("lstMyReservations", page.Options("lstMyReservations")[0]).Post("btnChange");
            Assert.Equal("/Reservation-5.aspx?action=edit", page.Url.PathAndQuery);
            Assert.Equal(("1", "1", "2", "50"), (page.Form["ddlPerformance"], page.Form["rblZones"], page.Form["txtNoOfTickets"], page.Text("lblBasePrice")));
            page.Form["txtNoOfTickets"] = "5";
            page.Post("btnContinue");
            Assert.Matches("^Hamlet, .*Tickets: 5$", page.Options("lstMyReservations")[1]);
            page.Choose("lstMyReservations", page.Options("lstMyReservations")[1]).Post("btnChange");
            Assert.Equal(("50", "90.0"), (page.Text("lblBasePrice"), page.Text("lblUnitPrice")));
            page.Post("btnContinue");

            page.Choose("lstMyReservations", page.Options("lstMyReservations")[0]);
            Assert.True(page.Enabled("btnRemove") && page.Enabled("btnChange"));
            page.Post("btnRemove").Post("btnRemove");
            Assert.StartsWith("Hamlet,", Assert.Single(page.Options("lstMyReservations")));

            Assert.Equal("Your reservation is confirmed!", page.Post("btnConfirm").Text("lblConfirm"));
        }
    }
}
