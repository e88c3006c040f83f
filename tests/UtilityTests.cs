/*
 * Checks DateTimeSpan's calendar difference, the DataTables column lookup, the HTML Menu builds
 * and the tab and MD5 helpers in PELRAZO.Utilities.String.
 */
using System;
using ICON.Utilities;
using ICON.Utilities.DatatablesJS;
using Xunit;

namespace ICON.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CompareDatesCountsYearsMonthsDaysAndTimeInEitherOrder()
        {
            var early = new DateTime(2023, 1, 15, 10, 0, 0);
            var late = new DateTime(2024, 3, 20, 12, 30, 0);
            // The result is the same whichever date comes first: 15 January 2023 10:00 to 20 March
            // 2024 12:30 is 1 year, 2 months, 5 days, 2 hours and 30 minutes.
            foreach (var span in new[] { DateTimeSpan.CompareDates(early, late), DateTimeSpan.CompareDates(late, early) })
            {
                Assert.Equal(new[] { 1, 2, 5, 2, 30 }, new[] { span.Years, span.Months, span.Days, span.Hours, span.Minutes });
            }

            // Across the 2024 leap-year February, 31 January to 1 March counts as 1 month and 1
            // day, with the later date passed first.
            var leap = DateTimeSpan.CompareDates(new DateTime(2024, 3, 1), new DateTime(2024, 1, 31));
            Assert.Equal(new[] { 0, 1, 1 }, new[] { leap.Years, leap.Months, leap.Days });
        }

        [Fact]
        public void DatatablesColumnsFindsAColumnByData()
        {
            var param = new Param { columns = new Columns { new Column { data = "id" }, new Column { data = "name", searchable = true } } };

            Assert.True(param.columns["name"].searchable);
            // The indexer matches on data and returns null when no column has it.
            Assert.Null(param.columns["missing"]);
        }

        [Fact]
        public void CreateMenuMarksOnlyTheActiveItem()
        {
            var menu = new Menu { CssClass_ListActive = "active" };
            menu.Add("home", "Home", true);
            menu.Add("about", "About", false);

            // Only the item added with true gets the active class, and each link posts back its
            // key through DoPostBackTabselect.
            Assert.Equal("<ul><li class=\"active\"><a onclick=\"DoPostBackTabselect('home');\">Home</a></li>"
                + "<li><a onclick=\"DoPostBackTabselect('about');\">About</a></li></ul>", menu.CreateMenu());
        }

        [Fact]
        public void StringTabsAndMD5()
        {
            Assert.Equal("\t", PELRAZO.Utilities.String.Tab());
            Assert.Equal("\t\t\t", PELRAZO.Utilities.String.Tab(3));
            // The hash is written as upper-case hexadecimal.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", PELRAZO.Utilities.String.CalculateMD5Hash("abc"));
            Assert.Equal("93E2EA9D56D97EA1EF50BEB5C0939014", PELRAZO.Utilities.String.CalculateMD5Hash("สวัสดี"));
        }
    }
}
