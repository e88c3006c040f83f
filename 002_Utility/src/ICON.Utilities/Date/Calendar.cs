/*
 * Renders a calendar as HTML table markup, either a month grid or a single week row, with colors,
 * sizes and fonts taken from string properties that are pasted into inline styles and attributes.
 * Callers set the properties, optionally attach per-day HTML with AddDayData, then call
 * CreateCalendar_MonthView or CreateCalendar_WeekView, which return the markup as a string. Both
 * render methods share instance state: they rebuild objDateArr with every date they draw and look
 * up htDayData through GetContent for each cell. At the end they set MonthHeaderText or
 * WeekHeaderText, so those values and the GetDateArray results describe the most recent render.
 * Day and month names come from per-language arrays chosen by Language, with Thai as the fallback.
 */
using PELRAZO.Utilities;

namespace ICON.Utilities
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// Each render overwrites objDateArr and one of the header texts, so read those right after the
    /// render they belong to, before rendering again with the same instance.
    /// </summary>
    public class Calendar
    {
        /// <summary>
        /// Chooses the day and month name arrays; Thai also switches the displayed year to the
        /// th-TH culture's calendar year.
        /// </summary>
        private CalendarLanguage language;
        /// <summary>
        /// When true, both views append a last row spanning all seven columns with a credit line.
        /// </summary>
        private bool showCredit;
        private string headerCssClass;
        private string headerColor;
        private string headerBgColor;
        private string headerBgImageUrl;
        /// <summary>
        /// A bare number: GetDayHeaderStyle appends "px", so a value that already has a unit would
        /// come out as something like "11pxpx".
        /// </summary>
        private string headerFontSize;
        private string headerFontFamily;
        private string bgColor;
        private string otherMonth_BgColor;
        private string borderColor;
        private string boderWidth;
        private string cellPadding;
        private string cellSpacing;
        private string cssClass;
        private string height;
        private string width;
        private string fontFamily;
        /// <summary>
        /// A bare number; GetCalendarStyle appends "px" to it.
        /// </summary>
        private string fontSize;
        private string foreColor;
        private string dayDataCssClass;
        private string dayCssClass;
        /// <summary>
        /// Bare pixel number used as the height of each month-view day div.
        /// </summary>
        private string dayHeight;
        private string dayBgColor;
        private string dayBgColor_Selected;
        private string dayBorderColor;
        private string dayColor;
        private string dayColor_OnmouseOver;
        private string dayColor_Selected;
        private string dayFontWeight;
        /// <summary>
        /// Must carry its own unit (default "1px") because it is inserted as-is into border
        /// shorthands, e.g. "border-left: solid 1px #C6C1AC;".
        /// </summary>
        private string dayBorderWidth;
        /// <summary>
        /// Script text placed unchanged inside double quotes in each day anchor's onclick
        /// attribute, so it must not contain double quotes; an empty string leaves the attribute
        /// out.
        /// </summary>
        private string dateOnClick;
        /// <summary>
        /// Bare number; GetContent appends "px" for the day label's font size.
        /// </summary>
        private string dayDataFontSize;
        private string dayDateColor;
        /// <summary>
        /// Bare number; GetWeekTableStyle appends "px" for the height of each week-view cell.
        /// </summary>
        private string weekHeight;
        /// <summary>
        /// Written by SetWeekHeaderText at the end of each week render; empty until then.
        /// </summary>
        private string weekHeaderText;
        /// <summary>
        /// Written from GetCalendarHeader_MonthView at the end of each month render: month name,
        /// &amp;nbsp; and year.
        /// </summary>
        private string monthHeaderText;

        public CalendarLanguage Language
        {
            get { return language; }
            set { language = value; }
        }

        public bool ShowCredit
        {
            get { return showCredit; }
            set { showCredit = value; }
        }

        public string HeaderCssClass
        {
            get { return headerCssClass; }
            set { headerCssClass = value; }
        }

        public string HeaderColor
        {
            get { return headerColor; }
            set { headerColor = value; }
        }

        public string HeaderBgColor
        {
            get { return headerBgColor; }
            set { headerBgColor = value; }
        }

        public string HeaderBgImageUrl
        {
            get { return headerBgImageUrl; }
            set { headerBgImageUrl = value; }
        }

        public string HeaderFontSize
        {
            get { return headerFontSize; }
            set { headerFontSize = value; }
        }

        public string HeaderFontFamily
        {
            get { return headerFontFamily; }
            set { headerFontFamily = value; }
        }


        public string BgColor
        {
            get { return bgColor; }
            set { bgColor = value; }
        }

        public string OtherMonth_BgColor
        {
            get { return otherMonth_BgColor; }
            set { otherMonth_BgColor = value; }
        }

        public string BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public string BoderWidth
        {
            get { return boderWidth; }
            set { boderWidth = value; }
        }

        public string CellPadding
        {
            get { return cellPadding; }
            set { cellPadding = value; }
        }

        public string CellSpacing
        {
            get { return cellSpacing; }
            set { cellSpacing = value; }
        }

        public string CssClass
        {
            get { return cssClass; }
            set { cssClass = value; }
        }

        public string Height
        {
            get { return height; }
            set { height = value; }
        }

        public string Width
        {
            get { return width; }
            set { width = value; }
        }

        public string FontFamily
        {
            get { return fontFamily; }
            set { fontFamily = value; }
        }

        public string FontSize
        {
            get { return fontSize; }
            set { fontSize = value; }
        }

        public string ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public string DayDataCssClass
        {
            get { return dayDataCssClass; }
            set { dayDataCssClass = value; }
        }

        public string DayCssClass
        {
            get { return dayCssClass; }
            set { dayCssClass = value; }
        }

        public string DayHeight
        {
            get { return dayHeight; }
            set { dayHeight = value; }
        }

        public string DayBgColor
        {
            get { return dayBgColor; }
            set { dayBgColor = value; }
        }

        public string DayBgColor_Selected
        {
            get { return dayBgColor_Selected; }
            set { dayBgColor_Selected = value; }
        }

        public string DayBorderColor
        {
            get { return dayBorderColor; }
            set { dayBorderColor = value; }
        }

        public string DayColor
        {
            get { return dayColor; }
            set { dayColor = value; }
        }

        public string DayColor_OnmouseOver
        {
            get { return dayColor_OnmouseOver; }
            set { dayColor_OnmouseOver = value; }
        }

        public string DayColor_Selected
        {
            get { return dayColor_Selected; }
            set { dayColor_Selected = value; }
        }

        public string DayFontWeight
        {
            get { return dayFontWeight; }
            set { dayFontWeight = value; }
        }

        public string DayBorderWidth
        {
            get { return dayBorderWidth; }
            set { dayBorderWidth = value; }
        }

        public string DateOnClick
        {
            get { return dateOnClick; }
            set { dateOnClick = value; }
        }

        public string DayDataFontSize
        {
            get { return dayDataFontSize; }
            set { dayDataFontSize = value; }
        }

        public string DayDateColor
        {
            get { return dayDateColor; }
            set { dayDateColor = value; }
        }

        public string WeekHeight
        {
            get { return weekHeight; }
            set { weekHeight = value; }
        }

        public string WeekHeaderText
        {
            get { return weekHeaderText; }
            set { weekHeaderText = value; }
        }

        public string MonthHeaderText
        {
            get { return monthHeaderText; }
            set { monthHeaderText = value; }
        }

        /// <summary>
        /// Maps a DateTime to the HTML drawn under that day's number. Renders look up midnight
        /// dates, so a key carrying a time of day is never found.
        /// </summary>
        protected Hashtable htDayData = new Hashtable();
        /// <summary>
        /// Dates of every rendered cell in left-to-right, top-to-bottom order: 35 or 42 after a
        /// month render, 7 after a week render. Each render assigns a fresh list.
        /// </summary>
        protected ArrayList objDateArr = new ArrayList();


        /// <summary>
        /// Defaults give a Thai calendar at 100% width with the credit row shown; sizes are bare
        /// pixel numbers while DayBorderWidth carries its own unit.
        /// </summary>
        public Calendar()
        {
            this.BgColor = "white";
            this.OtherMonth_BgColor = "#F5F3E5";
            this.BorderColor = "";
            this.BoderWidth = "0";
            this.CellPadding = "0";
            this.CellSpacing = "1";
            this.CssClass = "SubHead";
            this.Height = "";
            this.Width = "100%";
            this.FontFamily = "Tahoma";
            this.FontSize = "11";
            this.ForeColor = "";
            this.Language = CalendarLanguage.Thai;
            this.DayColor_OnmouseOver = "Red";
            this.DayColor_Selected = "Red";
            this.HeaderCssClass = "SubHead";
            this.HeaderColor = "#504C39";
            this.HeaderBgColor = "white";
            this.HeaderBgImageUrl = "url(../../images/shared/header_bg.gif)";
            this.HeaderFontSize = "11";
            this.HeaderFontFamily = "Tahoma";
            this.DayCssClass = "SubHead";
            this.DayHeight = "95";
            this.DayBorderColor = "#C6C1AC";
            this.DayColor = "Black";
            this.DayDateColor = "defualt";
            this.DayFontWeight = "lighter";
            this.DayBorderWidth = "1px";
            this.WeekHeight = "400";
            this.ShowCredit = true;
            this.WeekHeaderText = "";
            this.DateOnClick = "";
            this.DayDataFontSize = "12";
            this.MonthHeaderText = "";
        }

        /// <summary>
        /// Stores or replaces the HTML for one date; the remove-then-add pair gives the same result
        /// as assigning through the indexer. Pass a midnight value (e.g. DateTime.Date) so render
        /// lookups match. data is inserted into the markup unescaped, and it must not be null
        /// because GetContent calls ToString() on the stored value.
        /// </summary>
        public void AddDayData(DateTime objDate, string data)
        {
            if (!htDayData.ContainsKey(objDate))
            {
                htDayData.Add(objDate, data);
            }
            else
            {
                htDayData.Remove(objDate);
                htDayData.Add(objDate, data);
            }
        }

        /// <summary>
        /// Builds the outer table's inline style; FontSize gets "px" appended, so the default "11"
        /// becomes "font-size:11px;".
        /// </summary>
        private string GetCalendarStyle()
        {
            StringBuilder objStringBuilder = new StringBuilder();

            objStringBuilder.Append("background-color:" + this.BgColor + ";");
            objStringBuilder.Append("border-color:" + this.BorderColor + ";");
            objStringBuilder.Append("font-family:" + this.FontFamily + ";");
            objStringBuilder.Append("font-size:" + this.FontSize + "px;");

            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Style for each weekday-name cell: every cell gets a left and bottom border in a fixed
        /// color, and the month view appends a right border to the last cell so the header row is
        /// closed on both sides.
        /// </summary>
        private string GetDayHeaderStyle()
        {
            StringBuilder objStringBuilder = new StringBuilder();
            objStringBuilder.Append("background-color:" + this.HeaderBgColor + ";");
            objStringBuilder.Append("font-size:" + this.HeaderFontSize + "px;");
            objStringBuilder.Append("font-family:" + this.HeaderFontFamily + ";");
            objStringBuilder.Append("text-align:center;height:30px;");
            objStringBuilder.Append("color:" + this.HeaderColor + ";");
            objStringBuilder.Append("border:none;border-left:1px solid #aed0ea;");
            objStringBuilder.Append("border-bottom:1px solid #aed0ea;");
            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Style for a month-view td: a left border in DayColor_Selected or DayBorderColor, and for
        /// dayIndex 6, the Saturday column, also a right border so the grid's right edge is drawn.
        /// isOtherMonth does not change the result; other-month shading is done on the inner div.
        /// </summary>
        private string GetDayTableStyle(bool isSelectedDay, bool isOtherMonth, int dayIndex)
        {
            StringBuilder objStringBuilder = new StringBuilder();

            if (isSelectedDay)
            {
                objStringBuilder.Append("border-left: solid " + this.DayBorderWidth + " " + this.DayColor_Selected + ";");
                objStringBuilder.Append("font-weight:" + this.DayFontWeight + ";");
                if (dayIndex == 6) objStringBuilder.Append("border-right: solid " + this.DayBorderWidth + " " + this.DayColor_Selected + ";");
            }
            else
            {
                objStringBuilder.Append("border-left: solid " + this.DayBorderWidth + " " + this.DayBorderColor + ";");
                objStringBuilder.Append("font-weight:" + this.DayFontWeight + ";");
                if (dayIndex == 6) objStringBuilder.Append("border-right: solid " + this.DayBorderWidth + " " + this.DayBorderColor + ";");
            }
            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Style for the div inside a month-view cell: fixed height, day background and bottom
        /// border. For other-month cells a second background-color follows, and because the later
        /// CSS declaration wins, OtherMonth_BgColor replaces DayBgColor.
        /// </summary>
        private string GetDayTableStyle_Div(bool isSelectedDay, bool isOtherMonth, int dayIndex)
        {
            StringBuilder objStringBuilder = new StringBuilder();

            objStringBuilder.Append("height:" + this.DayHeight + "px;");
            objStringBuilder.Append("background-color:" + this.DayBgColor + ";");
            objStringBuilder.Append("border-bottom: solid " + this.DayBorderWidth + " " + this.DayBorderColor + ";");

            if (isOtherMonth)
            {
                objStringBuilder.Append("background-color:" + this.OtherMonth_BgColor + ";");
            }

            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Style for a week-view td. The selected day gets a full border in DayColor_Selected and
        /// the DayBgColor_Selected background; other days use DayBorderColor and DayBgColor. For
        /// days outside objDate's month an appended OtherMonth_BgColor declaration overrides the
        /// earlier background.
        /// </summary>
        private string GetWeekTableStyle(bool isSelectedDay, bool isOtherMonth)
        {
            StringBuilder objStringBuilder = new StringBuilder();

            if (isSelectedDay)
            {
                objStringBuilder.Append("height:" + this.WeekHeight + "px;");
                objStringBuilder.Append("border: solid " + this.DayBorderWidth + " " + this.DayColor_Selected + ";");
                objStringBuilder.Append("font-weight:" + this.DayFontWeight + ";");
                objStringBuilder.Append("background-color:" + this.DayBgColor_Selected + ";");
            }
            else
            {
                objStringBuilder.Append("height:" + this.WeekHeight + "px;");
                objStringBuilder.Append("border: solid " + this.DayBorderWidth + " " + this.DayBorderColor + ";");
                objStringBuilder.Append("font-weight:" + this.DayFontWeight + ";");
                objStringBuilder.Append("background-color:" + this.DayBgColor + ";");
            }

            if (isOtherMonth)
            {
                objStringBuilder.Append("background-color:" + this.OtherMonth_BgColor + ";");
            }

            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Builds the inner table for one day: a top row with the label as a link plus a hidden
        /// plus icon, then a row with the stored HTML for objDate or a non-breaking space. dates is
        /// only the visible label; objDate is the lookup key and must be midnight to match
        /// htDayData.
        /// </summary>
        private string GetContent(string dates, DateTime objDate)
        {
            StringBuilder objStringBuilder = new StringBuilder();

            // Uses en-US with the dd/MM/yyyy pattern, so the date attribute has '/' separators and
            // the Gregorian year whatever Language is set; day 5 of March renders as 05/03/
            // followed by the four-digit year.
            string date_str_EN = objDate.ToString("dd/MM/yyyy", new CultureInfo("en-US").DateTimeFormat);

            string onClick = "";
            // onClick stays empty unless DateOnClick is non-empty, and the attribute is written
            // only in that case.
            if (DateOnClick != "")
            {
                onClick = DateOnClick;
            }

            objStringBuilder.AppendLine("<table width='100%' cellspacing=\"0\" class=\"" + DayCssClass + "\">");
            objStringBuilder.AppendLine("   <tr style=\"height:10px;\">");
            objStringBuilder.AppendLine("       <td style='padding:0 2px;text-align:left;font-weight:lighter;font-size:" + DayDataFontSize + "px;'>");
            // The anchor and the plus-icon span carry the same date attribute; the span starts
            // hidden with display:none.
            objStringBuilder.AppendLine("           <a date=\"" + date_str_EN + "\" href='#' " + (onClick != "" ? "onclick=\"" + onClick + "\"" : "") + " >" + dates + "</a>");
            objStringBuilder.AppendLine("           <span date=\"" + date_str_EN + "\" title=\"Create plan.\" class=\"ui-icon ui-icon-plus\" style=\"float:right;cursor:pointer;display:none;\"></span>");
            objStringBuilder.AppendLine("       </td>");
            objStringBuilder.AppendLine("   </tr>");
            // A missing key and an empty stored string both produce a row holding &nbsp;, so every
            // day table has two rows.
            if (htDayData.ContainsKey(objDate))
            {
                if (htDayData[objDate].ToString() != "")
                {
                    objStringBuilder.AppendLine("   <tr style=\"vertical-align:top;\"><td style=\"text-align:left;\">" + htDayData[objDate].ToString() + "</td></tr>");
                }
                else
                {
                    objStringBuilder.AppendLine("   <tr><td>&nbsp;</td></tr>");
                }
            }
            else
            {
                objStringBuilder.AppendLine("   <tr><td>&nbsp;</td></tr>");
            }
            objStringBuilder.AppendLine("</table>");
            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Returns the month name of objDate in the current Language, then &amp;nbsp; and the year,
        /// e.g. English gives "March&amp;nbsp;" followed by the year.
        /// </summary>
        private string GetCalendarHeader_MonthView(DateTime objDate)
        {
            string[] MonthName = { "January", "February", "March", "April", "May", "June", "July", "August","September", "October", "November", "December" };
            string[] MonthName_TH = { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };
            string[] MonthName_DE = { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" };
            string[] MonthName_SP = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };
            string[] MonthName_FR = { "Janvier", "Février", "Mars", "Avril", "Mai", "Juin", "Juillet", "Août", "Septembre", "Octobre", "Novembre", "Décembre" };
            string[] MonthName_IT = { "Gennaio", "Febbraio", "Marzo", "Aprile", "Maggio", "Giugno", "Luglio", "Agosto", "Settembre", "Ottobre", "Novembre", "Dicembre" };
            string[] ThisMonthName;

            // Any Language value not listed falls back to the Thai names.
            switch (Language)
            {
                case CalendarLanguage.Thai:
                    ThisMonthName = MonthName_TH;
                    break;
                case CalendarLanguage.English:
                    ThisMonthName = MonthName;
                    break;
                case CalendarLanguage.German:
                    ThisMonthName = MonthName_DE;
                    break;
                case CalendarLanguage.French:
                    ThisMonthName = MonthName_FR;
                    break;
                case CalendarLanguage.Italian:
                    ThisMonthName = MonthName_IT;
                    break;
                case CalendarLanguage.Spainish:
                    ThisMonthName = MonthName_SP;
                    break;
                default:
                    ThisMonthName = MonthName_TH;
                    break;
            }

            string year = "";

            // The th-TH culture formats with the Thai Buddhist calendar, whose year is 543 above
            // the Gregorian one; splitting "dd/MM/yyyy" on '/' and taking element 2 keeps only
            // that year.
            if (Language == CalendarLanguage.Thai)
            {
                year = objDate.ToString("dd/MM/yyyy", new CultureInfo("th-TH").DateTimeFormat).Split('/')[2];
            }
            else
            {
                year = objDate.ToString("dd/MM/yyyy", new CultureInfo("en-US").DateTimeFormat).Split('/')[2];
            }

            // Month runs 1 to 12, so subtracting 1 indexes the twelve-entry array.
            return ThisMonthName[objDate.Month - 1] + "&nbsp;" + year;
        }
        /// <summary>
        /// Formats the range from sDate to eDate in the current Language and stores it in
        /// WeekHeaderText instead of returning it; CreateCalendar_WeekView calls it with the Sunday
        /// and Saturday of the rendered week.
        /// </summary>
        private void SetWeekHeaderText(DateTime sDate, DateTime eDate)
        {
            string weekHeaderText = "";
            string[] MonthName = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            string[] MonthName_TH = { "มกราคม", "กุมภาพันธ์", "มีนาคม", "เมษายน", "พฤษภาคม", "มิถุนายน", "กรกฎาคม", "สิงหาคม", "กันยายน", "ตุลาคม", "พฤศจิกายน", "ธันวาคม" };
            string[] MonthName_DE = { "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" };
            string[] MonthName_SP = { "Enero", "Febrero", "Marzo", "Abril", "Mayo", "Junio", "Julio", "Agosto", "Septiembre", "Octubre", "Noviembre", "Diciembre" };
            string[] MonthName_FR = { "Janvier", "Février", "Mars", "Avril", "Mai", "Juin", "Juillet", "Août", "Septembre", "Octobre", "Novembre", "Décembre" };
            string[] MonthName_IT = { "Gennaio", "Febbraio", "Marzo", "Aprile", "Maggio", "Giugno", "Luglio", "Agosto", "Settembre", "Ottobre", "Novembre", "Dicembre" };
            string[] ThisMonthName;


            switch (Language)
            {
                case CalendarLanguage.Thai:
                    ThisMonthName = MonthName_TH;
                    break;
                case CalendarLanguage.English:
                    ThisMonthName = MonthName;
                    break;
                case CalendarLanguage.German:
                    ThisMonthName = MonthName_DE;
                    break;
                case CalendarLanguage.French:
                    ThisMonthName = MonthName_FR;
                    break;
                case CalendarLanguage.Italian:
                    ThisMonthName = MonthName_IT;
                    break;
                case CalendarLanguage.Spainish:
                    ThisMonthName = MonthName_SP;
                    break;
                default:
                    ThisMonthName = MonthName_TH;
                    break;
            }

            string year_s = "";
            string year_e = "";

            // Years are taken for both ends because a week can cross a year boundary; Thai uses
            // the th-TH calendar year as GetCalendarHeader_MonthView does.
            if (Language == CalendarLanguage.Thai)
            {
                year_s = sDate.ToString("dd/MM/yyyy", new CultureInfo("th-TH").DateTimeFormat).Split('/')[2];
                year_e = eDate.ToString("dd/MM/yyyy", new CultureInfo("th-TH").DateTimeFormat).Split('/')[2];
            }
            else
            {
                year_s = sDate.ToString("dd/MM/yyyy", new CultureInfo("en-US").DateTimeFormat).Split('/')[2];
                year_e = eDate.ToString("dd/MM/yyyy", new CultureInfo("en-US").DateTimeFormat).Split('/')[2];
            }
            // Within a seven-day span equal months imply equal years, so only the month is
            // compared: a week from the 3rd to the 9th gives "3 - 9 <month> <year>".
            if (sDate.Month == eDate.Month)
            {
                weekHeaderText = sDate.Day.ToString() + " - " + eDate.Day.ToString() + " " + ThisMonthName[sDate.Month - 1] + " " + year_s;
            }
            else
            {
                // A week crossing months in one year prints the year once at the end, e.g. "29
                // <month1> - 4 <month2> <year>"; a week crossing a year prints each end's year.
                if (sDate.Year == eDate.Year)
                {
                    weekHeaderText = sDate.Day.ToString() + " " + ThisMonthName[sDate.Month - 1] + " - " + eDate.Day.ToString() + " " + ThisMonthName[eDate.Month - 1] + " " + year_e;
                }
                else
                {
                    weekHeaderText = sDate.Day.ToString() + " " + ThisMonthName[sDate.Month - 1] + " " + year_s + " - " + eDate.Day.ToString() + " " + ThisMonthName[eDate.Month - 1] + " " + year_e;
                }
            }
            WeekHeaderText = weekHeaderText;
        }

        /// <summary>
        /// Renders the month view only for its side effects and returns the list it filled: 35 or
        /// 42 dates beginning with the first grid cell, which may be in the previous month. Later
        /// renders assign a new list, so the returned one keeps its contents.
        /// </summary>
        public ArrayList GetDateArrayInMonth(DateTime objDate)
        {
            this.CreateCalendar_MonthView(objDate);
            return objDateArr;
        }

        /// <summary>
        /// Renders the week view and returns its seven dates, Sunday through Saturday around
        /// objDate; WeekHeaderText is updated as a side effect.
        /// </summary>
        public ArrayList GetDateArrayInWeek(DateTime objDate)
        {
            this.CreateCalendar_WeekView(objDate);
            return objDateArr;
        }

        /// <summary>
        /// Still renders the month view, so objDateArr and MonthHeaderText are refreshed, but
        /// returns a new list holding only objDate with its time removed.
        /// </summary>
        public ArrayList GetDateArrayInDay(DateTime objDate)
        {
            this.CreateCalendar_MonthView(objDate);
            return new ArrayList { objDate.Date };
        }

        /// <summary>
        /// Renders one row of seven cells for the Sunday-to-Saturday week containing objDate, under
        /// a row of day names. Each cell's date is objDate shifted by its column minus objDate's
        /// weekday; dates go into objDateArr and dateArr, and the ends feed SetWeekHeaderText.
        /// </summary>
        public string CreateCalendar_WeekView(DateTime objDate)
        {
            // A fresh list is assigned so a list returned by an earlier GetDateArray call is left
            // as it was.
            objDateArr = new ArrayList();
            objDateArr.Clear();
            StringBuilder objStringBuilder = new StringBuilder();

            string calendarStyle = GetCalendarStyle();

            objStringBuilder.Append("<table");
            objStringBuilder.Append(" class='" + this.CssClass + "'");
            objStringBuilder.Append(" cellpadding='" + this.CellPadding + "'");
            objStringBuilder.Append(" cellspacing='" + this.CellSpacing + "'");
            objStringBuilder.Append(" color='" + this.ForeColor + "'");
            objStringBuilder.Append(" width='" + this.Width + "'");
            // height is written only when Height is non-empty; the other attributes are written
            // even when their values are empty.
            if (!String.IsNullOrEmpty(this.Height))
            {
                objStringBuilder.Append(" height='" + this.Height + "'");
            }
            objStringBuilder.Append(" style='" + calendarStyle + "'");
            objStringBuilder.Append(">");

            objStringBuilder.AppendLine("<tr style='background-image:url(" + this.HeaderBgImageUrl + ");'>");

            string[] dayOfWeekEN = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
            string[] dayOfWeekTH = { "อาทิตย์", "จันทร์", "อังคาร", "พุธ", "พฤหัสบดี", "ศุกร์", "เสาร์" };
            string[] dayOfWeekDE = { "Sonntag", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag" };
            string[] dayOfWeekSP = { "Domingo", "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado" };
            string[] dayOfWeekFR = { "Dimanche", "Lundi", "Mardi", "Mercredi", "Jeudi", "Vendredi", "Samedi" };
            string[] dayOfWeekIT = { "Domenica", "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato" };

            // Seven columns at 14% each take 98% of the table width.
            double day_width = 14;

            string[] dayOfWeek_selected = new string[7];
            switch (Language)
            {
                case CalendarLanguage.Thai:
                    dayOfWeek_selected = dayOfWeekTH;
                    break;
                case CalendarLanguage.English:
                    dayOfWeek_selected = dayOfWeekEN;
                    break;
                case CalendarLanguage.German:
                    dayOfWeek_selected = dayOfWeekDE;
                    break;
                case CalendarLanguage.French:
                    dayOfWeek_selected = dayOfWeekFR;
                    break;
                case CalendarLanguage.Italian:
                    dayOfWeek_selected = dayOfWeekIT;
                    break;
                case CalendarLanguage.Spainish:
                    dayOfWeek_selected = dayOfWeekSP;
                    break;

                default:
                    dayOfWeek_selected = dayOfWeekTH;
                    break;
            }


            // Names follow DayOfWeek order, Sunday first, matching the column index used for dates
            // below.
            foreach (string day_name in dayOfWeek_selected)
            {
                objStringBuilder.AppendLine("<td width='" + day_width + "%' style='" + this.GetDayHeaderStyle() + "' class='" + this.HeaderCssClass + "'>" + day_name + "</td>");
            }

            objStringBuilder.AppendLine("</tr>");
            objStringBuilder.AppendLine("<tr style='vertical-align:top;'>");

            // DayOfWeek counts Sunday as 0, so a Wednesday gives 3 and column 0 is objDate minus 3
            // days.
            int day_index = (int)objDate.DayOfWeek;

            DateTime[] dateArr = new DateTime[7];

            for (int i = 0; i <= 6; i++)
            {
                string strDayOfMon = "";
                string str = "";
                objStringBuilder.AppendLine("<td");
                objStringBuilder.Append(" color='" + this.DayColor + "'");
                // The mouse handlers recolor the border on hover and restore its normal color on
                // leaving: DayColor_Selected for objDate's column, DayBorderColor for the others.
                objStringBuilder.Append(" onmousemove=\"this.style.borderColor='" + this.DayColor_OnmouseOver + "'\"");

                if (i == day_index)
                {
                    str = GetWeekTableStyle(true, false);
                    objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayColor_Selected + "'\"");
                    // The column where i equals day_index is objDate itself and the only one
                    // styled as selected.
                    strDayOfMon = GetContent(objDate.Day.ToString(), objDate.Date);
                    dateArr[i] = objDate.Date;
                    objDateArr.Add(objDate.Date);
                }
                else
                {
                    int aDiff = i - day_index;
                    DateTime aDay = objDate.AddDays(aDiff);
                    // Days in a different month from objDate get the other-month background; the
                    // stored dates use .Date, so the time of day is dropped and htDayData lookups
                    // use midnight keys.
                    if (aDay.Month != objDate.Month)
                    {
                        str = GetWeekTableStyle(false, true);
                    }
                    else
                    {
                        str = GetWeekTableStyle(false, false);
                    }
                    objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayBorderColor + "'\"");
                    strDayOfMon = GetContent(objDate.AddDays(i - day_index).Day.ToString(), objDate.AddDays(i - day_index).Date);
                    dateArr[i] = objDate.AddDays(i - day_index).Date;
                    objDateArr.Add(objDate.AddDays(i - day_index).Date);
                }

                objStringBuilder.Append(" style='" + str + "'");
                objStringBuilder.Append(">");
                objStringBuilder.Append(strDayOfMon);
                objStringBuilder.Append("</td>");

            }
            objStringBuilder.AppendLine("</tr>");

            if (this.ShowCredit)
            {
                objStringBuilder.AppendLine("<tr><td colspan='7' style='text-align:center;font-weight:lighter;font-size:10px;'>By: Calendar Author, e-Mail: author@mail.example</td></tr>");
            }
            objStringBuilder.AppendLine("</table>");

            // Runs after the loop because it needs dateArr[0] and dateArr[6], the Sunday and
            // Saturday just filled.
            this.SetWeekHeaderText(dateArr[0], dateArr[6]);

            return objStringBuilder.ToString();
        }

        /// <summary>
        /// Renders the month containing objDate as a grid of 5 or 6 week rows under a day-name
        /// header, filling leading and trailing cells with days of the neighbouring months and
        /// marking objDate's day as selected. Each cell's date is appended to objDateArr in grid
        /// order, and MonthHeaderText is set at the end.
        /// </summary>
        public string CreateCalendar_MonthView(DateTime objDate)
        {
            objDateArr = new ArrayList();
            objDateArr.Clear();

            StringBuilder objStringBuilder = new StringBuilder();

            string calendarStyle = GetCalendarStyle();

            objStringBuilder.Append("<table");
            objStringBuilder.Append(" class='" + this.CssClass + "'");
            objStringBuilder.Append(" cellpadding='" + this.CellPadding + "'");
            objStringBuilder.Append(" cellspacing='" + this.CellSpacing + "'");
            objStringBuilder.Append(" color='" + this.ForeColor + "'");
            objStringBuilder.Append(" width='" + this.Width + "'");
            if (!String.IsNullOrEmpty(this.Height))
            {
                objStringBuilder.Append(" height='" + this.Height + "'");
            }
            objStringBuilder.Append(" style='" + calendarStyle + "'");
            objStringBuilder.Append(">");

            objStringBuilder.AppendLine("<tr style='background-image:url(" + this.HeaderBgImageUrl + ");'>");

            string[] dayOfWeekEN = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
            string[] dayOfWeekTH = { "อาทิตย์", "จันทร์", "อังคาร", "พุธ", "พฤหัสบดี", "ศุกร์", "เสาร์" };
            string[] dayOfWeekDE = { "Sonntag", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag" };
            string[] dayOfWeekSP = { "Domingo", "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado" };
            string[] dayOfWeekFR = { "Dimanche", "Lundi", "Mardi", "Mercredi", "Jeudi", "Vendredi", "Samedi" };
            string[] dayOfWeekIT = { "Domenica", "Lunedì", "Martedì", "Mercoledì", "Giovedì", "Venerdì", "Sabato" };

            double day_width = 14;

            string[] dayOfWeek_selected = new string[7];
            switch (Language)
            {
                case CalendarLanguage.Thai:
                    dayOfWeek_selected = dayOfWeekTH;
                    break;
                case CalendarLanguage.English:
                    dayOfWeek_selected = dayOfWeekEN;
                    break;
                case CalendarLanguage.German:
                    dayOfWeek_selected = dayOfWeekDE;
                    break;
                case CalendarLanguage.French:
                    dayOfWeek_selected = dayOfWeekFR;
                    break;
                case CalendarLanguage.Italian:
                    dayOfWeek_selected = dayOfWeekIT;
                    break;
                case CalendarLanguage.Spainish:
                    dayOfWeek_selected = dayOfWeekSP;
                    break;

                default:
                    dayOfWeek_selected = dayOfWeekTH;
                    break;
            }

            for (int i = 0; i < dayOfWeek_selected.Length; i++)
            {
                // Only the last header cell, Saturday, gets the extra right border.
                objStringBuilder.AppendLine("<td width='" + day_width + "%' class='" + this.HeaderCssClass + "' style='" + this.GetDayHeaderStyle() + (i == dayOfWeek_selected.Length - 1 ? "border-right:1px solid #aed0ea;" : "") + "'>" + dayOfWeek_selected[i] + "</td>");
            }

            objStringBuilder.AppendLine("</tr>");

            int day_index = objDate.Day;

            // dayOfWeek is the weekday of the 1st of the month and so the column where day 1 is
            // drawn; if the 1st is a Wednesday it is 3, leaving columns 0 to 2 for the previous
            // month.
            int dayOfWeek = (int)objDate.AddDays(-(day_index - 1)).DayOfWeek;
            // This is the 1st of the month at midnight; every cell date below is an offset from
            // it.
            DateTime sundayOfThatWeek = objDate.Date.AddDays(-(day_index - 1));

            int daysInThisMonth = DateTime.DaysInMonth(objDate.Year, objDate.Month);
            // For January the previous month is taken as December of objDate's year, which has 31
            // days in any year, so the leading labels still come out right.
            int daysInLastMonth = DateTime.DaysInMonth(objDate.Year, (objDate.Month - 1 > 0 ? objDate.Month - 1 : 12));
            // day_count is the next day of this month to draw; isStart turns true once day 1 has
            // been placed in the first row.
            int day_count = 1;
            bool isStart = false;

            // First Row
            objStringBuilder.AppendLine("<tr style='vertical-align:top;'>");
            for (int i = 0; i <= 6; i++)
            {
                string strDayOfMon = "";
                string str = "";
                string st2 = "";
                DateTime showDate;

                objStringBuilder.AppendLine("<td");
                objStringBuilder.Append(" color='" + this.DayColor + "'");
                objStringBuilder.Append(" onmousemove=\"this.style.borderColor='" + this.DayColor_OnmouseOver + "'\"");

                // Column dayOfWeek holds day 1; day_count is 1 here, so this cell is selected only
                // when objDate is the 1st.
                if (i == dayOfWeek)
                {
                    if (day_count == objDate.Day)
                    {
                        str = GetDayTableStyle(true, false, i);
                        st2 = GetDayTableStyle_Div(true, false, i);
                        objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayColor_Selected + "';\"");
                    }
                    else
                    {
                        str = GetDayTableStyle(false, false, i);
                        st2 = GetDayTableStyle_Div(false, false, i);
                        objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayBorderColor + "';\"");
                    }

                    showDate = sundayOfThatWeek;
                    strDayOfMon = GetContent(day_count.ToString(), showDate);
                    objDateArr.Add(sundayOfThatWeek);
                    day_count++;
                    isStart = true;
                }
                else
                {
                    // After day 1, the remaining columns of the first row take days 2, 3 and so
                    // on, offset from the 1st by day_count - 1.
                    if (isStart)
                    {
                        if (day_count == objDate.Day)
                        {
                            str = GetDayTableStyle(true, false, i);
                            st2 = GetDayTableStyle_Div(true, false, i);
                            objStringBuilder.Append(" onmouseout=\"this.style.borderColor='red'\"");
                        }
                        else
                        {
                            str = GetDayTableStyle(false, false, i);
                            st2 = GetDayTableStyle_Div(false, false, i);
                            objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayBorderColor + "';\"");
                        }

                        showDate = sundayOfThatWeek.AddDays(day_count - 1);
                        strDayOfMon = GetContent(day_count.ToString(), showDate);
                        objDateArr.Add(sundayOfThatWeek.AddDays(day_count - 1));
                        day_count++;
                    }
                    else
                    {
                        str = GetDayTableStyle(false, true, i);
                        st2 = GetDayTableStyle_Div(false, true, i);
                        objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayBorderColor + "';\"");

                        // Cells left of day 1 show the previous month: column i is dayOfWeek - i
                        // days before the 1st, labelled daysInLastMonth - dayOfWeek + i + 1; with
                        // a 30-day previous month and dayOfWeek 3, column 0 shows 28.
                        showDate = sundayOfThatWeek.AddDays(-(dayOfWeek - i));
                        strDayOfMon = GetContent(((daysInLastMonth - dayOfWeek) + (i + 1)).ToString(), showDate);
                        objDateArr.Add(sundayOfThatWeek.AddDays(-(dayOfWeek - i)));
                    }
                }

                objStringBuilder.Append(" style='" + str + "'");
                objStringBuilder.Append(">");
                // The today highlight is appended after the other background declarations so it
                // overrides them; showDate is a midnight value, as DateTime.Today is.
                objStringBuilder.Append("  <div opt=\"daydata\" style='" + st2 + (showDate == DateTime.Today ? "background-color:#fdfad3;" : "") + "' class='" + this.DayDataCssClass + "'>");
                objStringBuilder.Append(strDayOfMon);
                objStringBuilder.Append("  </div>");
                objStringBuilder.Append("</td>");
            }
            objStringBuilder.AppendLine("</tr>");


            // count labels the next month's days in the trailing cells, starting at 1.
            int count = 1;
            int MaxRow = 0;

            // Check if in that month, has 5 or 6 rows
            if (
                         (DateTime.DaysInMonth(objDate.Year, objDate.Month) == 30 & dayOfWeek == 6) |
                         (DateTime.DaysInMonth(objDate.Year, objDate.Month) == 31 & (dayOfWeek == 5 | dayOfWeek == 6))
                        )
            {
                // MaxRow 4 adds five rows after the first (42 cells in all); a 31-day month
                // starting Friday has 2 days in the first row and 29 left, which need five more
                // rows.
                MaxRow = 4;
            }
            else
            {
                // MaxRow 3 adds four rows (35 cells); a 28-day month starting Sunday fills only
                // three of them with its own days, so the last shows days 1 to 7 of the next
                // month.
                MaxRow = 3;
            }

            // Day in Month
            for (int j = 0; j <= MaxRow; j++)
            {
                string strDayOfMon = "";
                string str = "";
                string st2 = "";
                DateTime showDate;
                objStringBuilder.AppendLine("<tr style='vertical-align:top;'>");
                for (int i = 0; i <= 6; i++)
                {
                    objStringBuilder.AppendLine("<td");
                    objStringBuilder.Append(" color='" + this.DayColor + "'");
                    objStringBuilder.Append(" border='" + this.DayBorderWidth + "'");
                    objStringBuilder.Append(" onmousemove=\"this.style.borderColor='" + this.DayColor_OnmouseOver + "'\"");

                    // Once day_count passes the month's length, the remaining cells belong to the
                    // next month.
                    if (day_count <= daysInThisMonth)
                    {
                        if (day_count == objDate.Day)
                        {
                            str = GetDayTableStyle(true, false, i);
                            st2 = GetDayTableStyle_Div(true, false, j);
                            objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayColor_Selected + "'\"");
                        }
                        else
                        {
                            str = GetDayTableStyle(false, false, i);
                            st2 = GetDayTableStyle_Div(false, false, j);
                            objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayBorderColor + "'\"");
                        }

                        showDate = sundayOfThatWeek.AddDays(day_count - 1);
                        strDayOfMon = GetContent(day_count.ToString(), showDate);
                        objDateArr.Add(sundayOfThatWeek.AddDays(day_count - 1));
                        day_count++;
                    }
                    else
                    {
                        str = GetDayTableStyle(false, true, i);
                        st2 = GetDayTableStyle_Div(false, true, j);
                        objStringBuilder.Append(" onmouseout=\"this.style.borderColor='" + this.DayBorderColor + "'\"");

                        // day_count has stopped at daysInThisMonth + 1, so the offset is
                        // daysInThisMonth + count - 1 days after the 1st; for a 30-day month,
                        // count 1 lands 30 days after the 1st, on the next month's 1st.
                        showDate = sundayOfThatWeek.AddDays(day_count - 1 + (count - 1));
                        strDayOfMon = GetContent(count.ToString(), showDate);
                        objDateArr.Add(sundayOfThatWeek.AddDays(day_count - 1 + (count - 1)));
                        count++;
                    }

                    objStringBuilder.Append(" style='" + str + "'");

                    objStringBuilder.Append(">");
                    objStringBuilder.Append("  <div opt=\"daydata\" style='" + st2 + (showDate == DateTime.Today ? "background-color:#fdfad3;" : "") + "' class='" + this.DayDataCssClass + "'>");
                    objStringBuilder.Append(strDayOfMon);
                    objStringBuilder.Append("  </div>");

                    objStringBuilder.Append("</td>");

                }
                objStringBuilder.AppendLine("</tr>");
            }


            // The credit row spans all seven columns with colspan 7.
            if (this.ShowCredit)
            {
                objStringBuilder.AppendLine("<tr><td colspan='7' style='text-align:center;font-weight:lighter;font-size:10px;'>By: Calendar Author, E-mail: author@mail.example</td></tr>");
            }
            objStringBuilder.AppendLine("</table>");

            // Set last, from objDate, which is also the month of every day_count cell.
            this.MonthHeaderText = GetCalendarHeader_MonthView(objDate);

            return objStringBuilder.ToString();
        }
    }

}
