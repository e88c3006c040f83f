/*
 * Checks the static helpers in Convert: SQL type names mapped to CLR types and to SQL literals,
 * running-number keys and the SQL that finds the next number, date formatting and parsing,
 * elapsed-time text, DataRow-to-dictionary mapping, Thai baht wording and byte conversion.
 */
using System;
using System.Data;
using PELRAZO.Utilities;
using Xunit;
using Convert = ICON.Utilities.Convert;

namespace ICON.Tests
{
    public class ConvertTests
    {
        [Fact]
        public void ToDataTypeNamesTheClrType()
        {
            // Type names match regardless of case, and a type with no numeric, boolean or date
            // mapping, such as xml, falls back to String.
            Assert.Equal("Int32", Convert.ToDataType("INT"));
            Assert.Equal("Boolean", Convert.ToDataType("bit"));
            Assert.Equal("DateTime", Convert.ToDataType("datetime"));
            Assert.Equal("String", Convert.ToDataType("xml"));
        }

        [Fact]
        public void ToDataTypeSQLWritesLiterals()
        {
            // Text is wrapped in single quotes with embedded quotes doubled, and nvarchar values
            // get the N prefix so Unicode text keeps its characters.
            Assert.Equal("'O''Neil'", Convert.ToDataTypeSQL("varchar", "O'Neil"));
            Assert.Equal("N'สวัสดี'", Convert.ToDataTypeSQL("nvarchar", "สวัสดี"));
            // The text null becomes the SQL keyword NULL for numeric and bit types alike.
            Assert.Equal("NULL", Convert.ToDataTypeSQL("int", "null"));
            Assert.Equal("42", Convert.ToDataTypeSQL("bigint", " 42 "));
            // Numbers are trimmed and lose thousands separators, so 1,234.50 is written as
            // 1234.50.
            Assert.Equal("1234.50", Convert.ToDataTypeSQL("decimal", "1,234.50"));
            // Bit accepts True or False in any case as well as 0 and 1.
            Assert.Equal("0", Convert.ToDataTypeSQL("bit", "False"));
            Assert.Equal("1", Convert.ToDataTypeSQL("bit", "true"));
            Assert.Equal("0", Convert.ToDataTypeSQL("bit", "0"));
            Assert.Equal("NULL", Convert.ToDataTypeSQL("bit", "null"));
            // Dates are wrapped in a Convert(DateTime, ...) call that ends with a trailing space.
            Assert.Equal("Convert(DateTime,'2026-12-10') ", Convert.ToDataTypeSQL("datetime", "2026-12-10"));
            // Numeric types parse their input, so text that isn't a number raises FormatException
            // instead of being written into the SQL.
            Assert.Throws<FormatException>(() => Convert.ToDataTypeSQL("int", "12; drop table x"));
        }

        [Fact]
        public void BuildRunningFormatJoinsTextYearMonthAndRunningNumber()
        {
            string yearMonth = DateTime.Now.ToString("yyMM");

            // The format joins parts with +: a quoted literal, YY and MM for the two-digit current
            // year and month, and RRRR for the running number padded to four digits, so 7 becomes
            // 0007.
            Assert.Equal("INV" + yearMonth + "0007", Convert.BuildRunningFormat("'INV'+YY+MM+RRRR", 7));

            string sql = Convert.BuildRunningFormatSQL("Invoice", "InvNo", "'INV'+YY+MM+RRRR");
            // The query strips the three-character prefix with Len(InvNo) - 3, takes the rightmost
            // digits as the running number and adds 1 to their maximum, giving 1 when no key
            // matches.
            Assert.StartsWith("Select (Isnull(Max(Convert(Int,(Right((Right((Right(InvNo,Len(InvNo) - 3)),", sql);
            Assert.Contains(")) + 1,1)) as NewAutoNumber", sql);
            Assert.Contains("From Invoice", sql);
            // Each R in the format becomes one underscore wildcard, so only keys of the current
            // year and month are searched.
            Assert.Contains("Where InvNo Like 'INV" + yearMonth + "____'", sql);
        }

        [Fact]
        public void DatesToAndFromText()
        {
            var date = new DateTime(2026, 12, 10);
            Assert.Equal("10/12/2026", Convert.ConvertDateToString(date));
            Assert.Equal("2026-12-10", Convert.ConvertDateToString(date, "yyyy-MM-dd"));
            // With th-TH the year is printed in the Buddhist era: 2026 + 543 = 2569.
            Assert.Equal("10/12/2569", Convert.ConvertDateToString(date, "dd/MM/yyyy", "th-TH"));

            Assert.Equal(date, Convert.StringToDate("10122026", DateFormat.ddMMyyyy));
            Assert.Equal(date, Convert.StringToDate("10/12/2026", DateFormat.ddMMyyyy_WithSlash));
            Assert.Equal(date, Convert.StringToDate("10-12-2026", DateFormat.ddMMyyyy_WithDash));
            Assert.Equal(date, Convert.StringToDate("20261210", DateFormat.yyyyMMdd));

            var withTime = new DateTime(2026, 12, 10, 14, 30, 0);
            // The time overloads take HH:mm text and add it to the parsed date.
            Assert.Equal(withTime, Convert.StringToDate("10122026", "14:30", DateFormat.ddMMyyyy));
            Assert.Equal(withTime, Convert.StringToDate("10/12/2026", "14:30", DateFormat.ddMMyyyy_WithSlash));
            Assert.Equal(withTime, Convert.StringToDate("10-12-2026", "14:30", DateFormat.ddMMyyyy_WithDash));
            Assert.Equal(withTime, Convert.StringToDate("20261210", "14:30", DateFormat.yyyyMMdd));
        }

        [Fact]
        public void GetTimeTextSpellsTheDifference()
        {
            var start = new DateTime(2026, 12, 10, 8, 0, 0);
            // Non-zero parts are joined by commas with singular or plural units, and zero parts
            // are dropped; an equal pair still yields 0 seconds.
            Assert.Equal("1 day, 2 hours, 1 minute", Convert.GetTimeText(start, start.AddDays(1).AddHours(2).AddMinutes(1)));
            Assert.Equal("3 minutes, 1 second", Convert.GetTimeText(start, start.AddMinutes(3).AddSeconds(1)));
            Assert.Equal("0 seconds", Convert.GetTimeText(start, start));
        }

        [Fact]
        public void ConvertRowToClassMapsEachColumnByType()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Due", typeof(DateTime));
            table.Columns.Add("Amount", typeof(decimal));
            table.Columns.Add("Paid", typeof(bool));
            table.Columns.Add("Count", typeof(int));
            table.Rows.Add("Somchai", new DateTime(2026, 12, 10, 14, 30, 0), 12.5m, true, 3);
            table.Rows.Add(null, DBNull.Value, DBNull.Value, DBNull.Value, 4);

            // The row is indexed by column name, and each DateTime column also gets entries named
            // with FullDateText and ShortDateText appended.
            var row = Convert.ConvertRowToClass(table.Rows[0]);
            Assert.Equal("Somchai", row["Name"]);
            Assert.Equal(new DateTime(2026, 12, 10, 14, 30, 0), row["Due"]);
            Assert.Equal("10/12/2026 14:30", row["DueFullDateText"]);
            Assert.Equal("10/12/2026", row["DueShortDateText"]);
            // The decimal column's 12.5 is compared with the double 12.5.
            Assert.Equal(12.5, row["Amount"]);
            Assert.Equal(true, row["Paid"]);
            Assert.Equal(3, row["Count"]);

            var rows = Convert.ConvertRowToClass(table);
            Assert.Equal(2, rows.Count);
            // For null or DBNull cells, strings become empty, the date stays DBNull with empty
            // text entries, the amount becomes 0 and the boolean false.
            Assert.Equal("", rows[1]["Name"]);
            Assert.Equal(DBNull.Value, rows[1]["Due"]);
            Assert.Equal("", rows[1]["DueFullDateText"]);
            Assert.Equal("", rows[1]["DueShortDateText"]);
            Assert.Equal(0, rows[1]["Amount"]);
            Assert.Equal(false, rows[1]["Paid"]);
        }

        [Fact]
        public void GetMoneyStringReadsBahtInThai()
        {
            // Whole amounts end in บาทถ้วน; a fraction is read as satang in two digits, so 21.5
            // gives ห้าสิบสตางค์, fifty satang.
            Assert.Equal("หนึ่งร้อยบาทถ้วน", Convert.GetMoneyString(100m));
            Assert.Equal("หนึ่งหมื่นสองพันบาทถ้วน", Convert.GetMoneyString(12000m));
            Assert.Equal("สิบห้าบาทยี่สิบห้าสตางค์", Convert.GetMoneyString(15.25m));
            Assert.Equal("ยี่สิบเอ็ดบาทห้าสิบสตางค์", Convert.GetMoneyString(21.5m));
            // A final one after tens is read เอ็ด, as in สิบเอ็ด and ยี่สิบเอ็ด, but after
            // hundreds it stays หนึ่ง, and twenty is ยี่สิบ.
            Assert.Equal("หนึ่งร้อยหนึ่งบาทสิบเอ็ดสตางค์", Convert.GetMoneyString(101.11m));
            Assert.Equal("สิบเอ็ดล้านสองแสนสามหมื่นสี่พันห้าร้อยหกสิบเจ็ดบาทถ้วน", Convert.GetMoneyString(11234567m));
            // Amounts past a million repeat ล้าน, so one trillion reads as a million million.
            Assert.Equal("หนึ่งล้านล้านบาทถ้วน", Convert.GetMoneyString(1000000000000m));
        }

        [Fact]
        public void GetBytesAndGetStringRoundTrip()
        {
            byte[] bytes = Convert.GetBytes("สวัสดี abc");
            // Each of the ten characters takes two bytes, giving 20.
            Assert.Equal(20, bytes.Length);
            Assert.Equal("สวัสดี abc", Convert.GetString(bytes));
        }
    }
}
