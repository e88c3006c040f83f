/*
 * Checks the Calendar's month and week grids, which run Sunday to Saturday, and the header text
 * each view call leaves behind. The default language writes Thai day names and Buddhist-era years,
 * 543 ahead, so December 2026 heads as 2569.
 */
using System;
using ICON.Utilities;
using PELRAZO.Utilities;
using Xunit;

namespace ICON.Tests
{
    public class CalendarTests
    {
        [Fact]
        public void MonthViewShowsDayDataTodayAndHeader()
        {
            var calendar = new Calendar();
            calendar.AddDayData(new DateTime(2026, 12, 15), "Team meeting");
            string html = calendar.CreateCalendar_MonthView(new DateTime(2026, 12, 10));

            // Day data added for a date is rendered as a left-aligned cell in that day's slot.
            Assert.Contains("<td style=\"text-align:left;\">Team meeting</td>", html);
            Assert.Contains("อังคาร", html);
            Assert.Equal("ธันวาคม&nbsp;2569", calendar.MonthHeaderText);

            calendar.Language = CalendarLanguage.German;
            html = calendar.CreateCalendar_MonthView(DateTime.Today);
            Assert.Contains(">Dienstag</td>", html);
            // Only today's cell carries the highlight colour, so exactly one match is expected
            // when the shown month contains today.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(html, "background-color:#fdfad3;"));

            // MonthHeaderText is overwritten by every month view call, here with the German name
            // for November.
            calendar.CreateCalendar_MonthView(new DateTime(2026, 11, 3));
            Assert.Equal("November&nbsp;2026", calendar.MonthHeaderText);
        }

        [Fact]
        public void DateArrayInMonthHoldsTheFiveOrSixWeeksShownAndInDayTheDay()
        {
            var calendar = new Calendar();

            var december = calendar.GetDateArrayInMonth(new DateTime(2026, 12, 10));
            // December 2026 begins on a Tuesday, so two leading days plus 31 make 33, filling five
            // weeks: 35 dates from Sunday 29 November to Saturday 2 January.
            Assert.Equal(35, december.Count);
            Assert.Equal(new DateTime(2026, 11, 29), december[0]);
            Assert.Equal(new DateTime(2027, 1, 2), december[34]);

            var august = calendar.GetDateArrayInMonth(new DateTime(2026, 8, 20));
            // August 2026 begins on a Saturday: six leading days plus 31 make 37, which needs a
            // sixth week, so 42 dates from 26 July to 5 September.
            Assert.Equal(42, august.Count);
            Assert.Equal(new DateTime(2026, 7, 26), august[0]);
            Assert.Equal(new DateTime(2026, 9, 5), august[41]);

            // The day array drops the time of day and holds the single date.
            Assert.Equal(new object[] { new DateTime(2026, 8, 20) }, calendar.GetDateArrayInDay(new DateTime(2026, 8, 20, 9, 30, 0)).ToArray());
        }

        [Fact]
        public void WeekViewHeaderWithinOneMonthAcrossTwoAndAcrossAYear()
        {
            var calendar = new Calendar { Language = CalendarLanguage.English };

            string html = calendar.CreateCalendar_WeekView(new DateTime(2026, 12, 9));
            Assert.Contains(">Wednesday</td>", html);
            Assert.Equal("6 - 12 December 2026", calendar.WeekHeaderText);

            calendar.CreateCalendar_WeekView(new DateTime(2026, 9, 30));
            // 30 September 2026 is a Wednesday, so its week starts Sunday 27 September and crosses
            // into October, naming both months with one year.
            Assert.Equal("27 September - 3 October 2026", calendar.WeekHeaderText);

            calendar.Language = CalendarLanguage.Thai;
            calendar.CreateCalendar_WeekView(new DateTime(2026, 12, 30));
            // Across a year end each half carries its own month and Buddhist-era year.
            Assert.Equal("27 ธันวาคม 2569 - 2 มกราคม 2570", calendar.WeekHeaderText);
        }

        [Fact]
        public void DateArrayInWeekIsSundayToSaturday()
        {
            var week = new Calendar().GetDateArrayInWeek(new DateTime(2026, 12, 10));

            Assert.Equal(7, week.Count);
            Assert.Equal(new DateTime(2026, 12, 6), week[0]);
            Assert.Equal(new DateTime(2026, 12, 12), week[6]);
        }
    }
}
