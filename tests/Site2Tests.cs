/*
 * End-to-end tests that drive the reservation pages of the Site2 web app through a stateful
 * Browser helper. The helper posts forms and reads labels, option lists, form values and cookies.
 * Each test starts a new Browser, and it keeps using the same page after each Post, so it relies
 * on the browser updating its state in place. The Book helper fills in a whole reservation so the
 * Confirmation tests can start from a finished booking.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Theater.Tests
{
    // Jobs 9 to 13: 002_Theater, driven over HTTP as a person does in a browser.
    public class Site2Tests
    {
        /// <summary>
        /// Performance times shared by the tests; the day part picks the calendar cell and the full
        /// value fills ddlDate.
        /// </summary>
        static readonly DateTime Hamlet = new DateTime(2027, 1, 15, 19, 30, 0), Cats = new DateTime(2027, 2, 12, 20, 0, 0);

        /// <summary>
        /// Fills the reservation form in order: the performance first, so the calendar and zones
        /// apply to it, then the calendar month and day, zone, member flag, date and ticket count.
        /// It then posts Continue and returns the resulting page.
        /// </summary>
        static Browser Book(Browser page, string performance, DateTime day, string zone, bool member, string tickets)
        {
            page.Choose("ddlPerformance", performance).ShowMonth("calPerformDate", day).PickDay("calPerformDate", day).Choose("rblZones", zone);
            if (member)
                page.Check("chkMember", true);
            // This format matches the ddlDate value that Change restores, which is asserted in the
            // later tests.
            page.Form["ddlDate"] = day.ToString("MM/dd/yyyy HH:mm:ss");
            page.Form["txtNoOfTickets"] = tickets;
            return page.Post("btnContinue");
        }

        [Fact]
        public void Reservation3PricesEachPickAndContinuesOnceADateIsPicked()
        {
            var page = new Browser(Browser.Site2).Get("Reservation-3.aspx");
            Assert.Equal(new[] { "", "Cats", "Hamlet", "Swan Lake", "The Nutcracker" }, page.Options("ddlPerformance"));
            // Choosing the blank performance between two picks of Hamlet checks that the prices
            // come back after reselecting.
            page.Choose("ddlPerformance", "1").Choose("ddlPerformance", "").Choose("ddlPerformance", "1");
            Assert.Equal("50", page.Text("lblBasePrice"));
            Assert.Equal(new[] { "01/15/2027", "03/05/2027" }, page.Options("ddlDate"));
            page.ShowMonth("calPerformDate", Hamlet);
            // Newlines are removed because '.' does not match them. The lookaheads require "Green"
            // to appear only once, on the cell linking day 15.
            Assert.Matches("^(.(?!Green))*background-color:Green[^>]*><a[^>]*>15</a>(.(?!Green))*$", page.Html.Replace("\n", ""));
            foreach (var (zone, price) in new[] { ("Suite", "40"), ("Prem&Orch", "25"), ("Circle", "10"), ("Balc&Gallery", "0") })
                Assert.Equal(price, page.Choose("rblZones", zone).Text("lblZonePrice"));
            page.Check("chkMember", true);
            // With Balc&Gallery (zone 0) still selected, the member price is 50 + 0 - 10 = 40.
            Assert.Equal(("10", "40"), (page.Text("lblDiscount"), page.Text("lblUnitPrice")));

            page.Form["txtNoOfTickets"] = "3";
            // No calendar day has been picked yet, so Continue keeps the user on Reservation-3.
            Assert.Equal("/Reservation-3.aspx", page.Post("btnContinue").Url.AbsolutePath);
            page.PickDay("calPerformDate", Hamlet).Post("btnContinue");
            // The zone is still Balc&Gallery from the last loop pass, and its '&' is escaped as
            // %26 in the query.
            Assert.Equal("/Confirmation.aspx?performance=Hamlet&zone=Balc%26Gallery", page.Url.PathAndQuery);
        }

        [Fact]
        public void Reservation3ClearEmptiesTheForm()
        {
            var page = new Browser(Browser.Site2).Get("Reservation-3.aspx").Choose("ddlPerformance", "3").Choose("rblZones", "Suite").Check("chkMember", true);
            page.Form["txtNoOfTickets"] = "2";
            page.Post("btnClear");
            Assert.Equal(("", ""), (page.Form["ddlPerformance"], page.Form["txtNoOfTickets"]));
            // Cleared radio buttons and checkboxes are not posted, so their keys disappear from
            // the form.
            Assert.False(page.Form.ContainsKey("rblZones") || page.Form.ContainsKey("chkMember"));
            Assert.All(new[] { "lblBasePrice", "lblZonePrice", "lblDiscount", "lblUnitPrice" }, label => Assert.Equal("", page.Text(label)));
            // With no zone or discount, the unit price equals performance 3's base price.
            Assert.Equal("60", page.Choose("ddlPerformance", "3").Text("lblUnitPrice"));
        }

        [Fact]
        public void ConfirmationShowsTheTotalGoesBackToChangeAndConfirms()
        {
            var page = Book(new Browser(Browser.Site2).Get("Reservation-3.aspx"), "2", Cats, "Circle", true, "3");
            // The total 135 is 3 tickets at the unit price of 45 asserted after Change.
            Assert.Equal("Performance:      Cats<br />Date:      02/12/2027<br />Zone:      Circle<br />Member?  Yes <br/># of tickets: 3<br />Total Cost:135",
                page.Text("lblReservation"));

            page.Post("btnChange");
            Assert.Equal("/Reservation-3.aspx", page.Url.AbsolutePath);
            // "on" is the value posted by a checked checkbox.
            Assert.Equal(("2", "Circle", "on", "3", "45"), (page.Form["ddlPerformance"], page.Form["rblZones"], page.Form["chkMember"], page.Form["txtNoOfTickets"], page.Text("lblUnitPrice")));
            Assert.Equal(Cats.ToString("MM/dd/yyyy HH:mm:ss"), page.Form["ddlDate"]);

            page.ShowMonth("calPerformDate", Cats).PickDay("calPerformDate", Cats).Post("btnContinue").Post("btnConfirm");
            Assert.Equal("Your reservation is confirmed!", page.Text("lblConfirm"));
            Assert.False(page.Enabled("btnChange"));
        }

        [Fact]
        public void Reservation4TakesZonePricesFromTheDatabaseAndListsTheBooking()
        {
            var page = new Browser(Browser.Site2).Get("Reservation-4.aspx").Choose("ddlPerformance", "1").Check("chkMember", true).Choose("ddlPerformance", "");
            page.Post("btnClear").Choose("ddlPerformance", "3").Choose("rblZones", "2");
            // Clear drops the member discount set earlier, so 60 + 25 = 85.
            Assert.Equal(("25", "85"), (page.Text("lblZonePrice"), page.Text("lblUnitPrice")));
            page.Form["txtNoOfTickets"] = "2";
            page.Post("btnContinue");
            Assert.Equal("/Confirmation-4.aspx", page.Url.AbsolutePath);
            Assert.Matches("^Swan Lake, .*Zone: Prem&Orch, .*Tickets: 2$", Assert.Single(page.Options("lstMyReservations")));
        }

        [Fact]
        public void Confirmation4RemovesChangesAndConfirmsIntoTheCookie()
        {
            var browser = new Browser(Browser.Site2);
            // A new browser has no cookies, so the list starts empty.
            Assert.Empty(browser.Get("Confirmation-4.aspx").Options("lstMyReservations"));
            var page = Book(browser.Get("Reservation-4.aspx"), "1", Hamlet, "1", false, "2").Post("btnAdd");
            Assert.Equal("/Reservation-4.aspx", page.Url.AbsolutePath);
            Book(page, "2", Cats, "3", true, "4");
            Assert.Equal(2, page.Options("lstMyReservations").Count);

            // The first Remove drops the selected Cats entry. The second Remove must leave the
            // single Hamlet entry in place.
            page.Choose("lstMyReservations", page.Options("lstMyReservations")[1]).Post("btnRemove").Post("btnRemove");
            Assert.StartsWith("Hamlet,", Assert.Single(page.Options("lstMyReservations")));

            page.Choose("lstMyReservations", page.Options("lstMyReservations")[0]).Post("btnChange");
            // Change returns to Reservation-4 in edit mode, with the entry's values restored.
            Assert.Equal("/Reservation-4.aspx?action=edit", page.Url.PathAndQuery);
            Assert.Equal(("1", "1", "2", "50"), (page.Form["ddlPerformance"], page.Form["rblZones"], page.Form["txtNoOfTickets"], page.Text("lblBasePrice")));
            Assert.Equal(Hamlet.ToString("MM/dd/yyyy HH:mm:ss"), page.Form["ddlDate"]);
            page.Form["ddlDate"] = new DateTime(2027, 3, 5, 19, 30, 0).ToString("MM/dd/yyyy HH:mm:ss");
            page.Post("btnContinue");
            Assert.Matches("^Hamlet,   Date: 03/05/2027,", Assert.Single(page.Options("lstMyReservations")));
            page.Choose("lstMyReservations", page.Options("lstMyReservations")[0]).Post("btnChange");
            // A unit price of 90 on a base of 50 with no member discount means zone 1 costs 40.
            Assert.Equal(("50", "90"), (page.Text("lblBasePrice"), page.Text("lblUnitPrice")));
            page.Post("btnContinue");

            page.Post("btnConfirm");
            Assert.Equal("Your reservation is confirmed!", page.Text("lblConfirm"));
            // After confirming, the cookie holds the performance value of the remaining Hamlet
            // booking.
            Assert.Equal("1", page.Cookies.GetCookies(page.Url)["PerformId"].Value);
        }

        [Fact]
        public void DisplayImageWritesThePictureAsJpeg()
        {
            // A plain HttpClient is used because the handler returns raw bytes, not a form page.
            var client = new HttpClient { BaseAddress = new Uri(Browser.Site2) };
            byte[] picture = client.GetByteArrayAsync("DisplayImage.ashx?id=2").Result;
            // Only the first three bytes are compared, against a fixed signature.
            Assert.Equal(new byte[] { 0xFF, 0xD8, 0xFF }, picture.Take(3));

            HttpResponseMessage missing = client.GetAsync("DisplayImage.ashx").Result;
            Assert.False(missing.IsSuccessStatusCode);
            Assert.Contains("No parameter specified", missing.Content.ReadAsStringAsync().Result);

            // An unknown id still returns success, because GetByteArrayAsync would otherwise
            // throw, but with an empty body.
            Assert.Empty(client.GetByteArrayAsync("DisplayImage.ashx?id=99").Result);
        }
    }
}
