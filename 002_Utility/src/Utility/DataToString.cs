/*
 * Converts between database, text and .NET values. SQL type names become .NET type names or SQL
 * literal text, and '+'-separated code formats become either a running code or a query that finds
 * the next running number. It also turns date strings into dates, data rows into dictionaries,
 * money amounts into Thai words, strings into raw bytes and back, and time gaps into text. Every
 * method is static, and the two digit-word tables are the only shared state; no method writes
 * them, so calls need no order. BuildRunningFormat and BuildRunningFormatSQL read the same token
 * grammar.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using System.Collections;
using PELRAZO.Utilities;

namespace ICON.Utilities
{
    /// <summary>
    /// Because the class is named Convert, code inside it must write the framework's converter as
    /// System.Convert, as ConvertRowToClass does.
    /// </summary>
    public static class Convert
    {
        /// <summary>
        /// Maps a SQL column type name, compared case-insensitively, to the name of the matching
        /// .NET type. Names not listed, such as "char" or "float", fall back to "String", and a
        /// null name throws on ToLower.
        /// </summary>
        public static string ToDataType(string dataType)
        {
            string returnValue = "";
            switch (dataType.ToLower())
            {
                case "varchar":
                    returnValue = "String";
                    break;
                case "nvarchar":
                    returnValue = "String";
                    break;
                case "int":
                    returnValue = "Int32";
                    break;
                case "datetime":
                    returnValue = "DateTime";
                    break;
                case "decimal":
                    returnValue = "Decimal";
                    break;
                case "bigint":
                    returnValue = "Int64";
                    break;
                case "bit":
                    returnValue = "Boolean";
                    break;
                default:
                    returnValue = "String";
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Turns a value held as text into the SQL literal for a column of the given type.
        /// Character and unknown types are quoted with embedded quotes doubled, and numbers are
        /// re-formatted without quotes. Only the numeric and bit types turn the text "null" into
        /// NULL, so for a varchar column it becomes the quoted text 'null'.
        /// </summary>
        public static string ToDataTypeSQL(string dataType, string value)
        {
            string returnValue = "";
            switch (dataType.ToLower())
            {
                case "varchar":
                    // Doubling quotes is the only escaping, so it's becomes 'it''s'.
                    returnValue = "'" + value.Replace("'", "''") + "'";
                    break;
                case "nvarchar":
                    // The N prefix marks a Unicode literal, so non-ASCII text survives in an
                    // nvarchar column.
                    returnValue = "N'" + value.Replace("'", "''") + "'";
                    break;
                case "int":
                    // Parsed as a 64-bit integer, so "1.5", an empty string or text outside the
                    // long range throws instead of passing through.
                    returnValue = ToIntegerSQL(value);
                    break;
                case "datetime":
                    // The text is not parsed here; the server's CONVERT reads it and rejects text
                    // it cannot turn into a date.
                    returnValue = "Convert(DateTime,'" + value.Replace("'", "''") + "') ";
                    break;
                case "decimal":
                    returnValue = ToDecimalSQL(value);
                    break;
                case "bigint":
                    returnValue = ToIntegerSQL(value);
                    break;
                case "bit":
                    // The null test comes before the false/0 test. "false" in any case, untrimmed,
                    // or a trimmed "0" gives 0, and everything else, including an empty string or
                    // "no", gives 1.
                    if (string.Equals(value.Trim(), "null", StringComparison.OrdinalIgnoreCase))
                        returnValue = "NULL";
                    else if(value.ToLower() == "false" || value.Trim() == "0")
                        returnValue = "0";
                    else
                        returnValue = "1";
                    break;
                default:
                    // Any other type name is treated as character data, matching ToDataType's
                    // fallback to String.
                    returnValue = "'" + value.Replace("'","''")+ "'";
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Shared by int and bigint. The value is trimmed and "null" in any case maps to NULL.
        /// Otherwise it is parsed with the invariant culture, which allows a leading sign but no
        /// thousands separators, so " 0042 " becomes "42".
        /// </summary>
        private static string ToIntegerSQL(string value)
        {
            string text = value.Trim();
            if (string.Equals(text, "null", StringComparison.OrdinalIgnoreCase))
                return "NULL";
            return long.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Uses the same null handling as ToIntegerSQL, but parsing allows invariant thousands
        /// separators, a decimal point and an exponent: "1,234.50" becomes "1234.50" and "1e3"
        /// becomes "1000".
        /// </summary>
        private static string ToDecimalSQL(string value)
        {
            string text = value.Trim();
            if (string.Equals(text, "null", StringComparison.OrdinalIgnoreCase))
                return "NULL";
            return decimal.Parse(text, NumberStyles.Number | NumberStyles.AllowExponent, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Expands '+'-separated tokens into a code. Y or M becomes the current year or month cut
        /// to the token's length, R becomes iRunning zero-padded to that length, and 'text' becomes
        /// the literal text; other tokens are dropped. For "'INV'+YY+MM+RRRR" with iRunning 7 in
        /// month 3, the result is INV, the last two year digits, "03" and "0007".
        /// </summary>
        public static string BuildRunningFormat(string sFormat, int iRunning)
        {
            ArrayList arrFormat = new ArrayList();
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            // Splitting happens before quotes are read, so a literal cannot contain '+'. An empty
            // token, as in "YY++R" or a trailing '+', makes Substring(0, 1) throw.
            foreach (string FormatSplit2 in sFormat.Split("+".ToCharArray()))
            {
                string FormatSplit = FormatSplit2.Trim();
                // Only the first character picks the case, so "YX" counts as a two-character year
                // token.
                switch (FormatSplit.Substring(0, 1))
                {
                    case "Y":
                        string num = "";
                        // One zero per token character builds the custom numeric format, e.g. "00"
                        // for YY.
                        for (int i = 0; i < FormatSplit.Length; i++) num = num + "0";
                        FormatSplit = year.ToString(num);
                        // Keeps only the rightmost digits when the value is longer than the token:
                        // M in month 12 formats as "12" and is cut to "2", while YY keeps the
                        // year's last two digits.
                        FormatSplit = FormatSplit.Substring(FormatSplit.Length - num.Length, num.Length);
                        arrFormat.Add(FormatSplit);
                        break;
                    case "M":
                        num = "";
                        for (int i = 0; i < FormatSplit.Length; i++) num = num + "0";
                        FormatSplit = month.ToString(num);
                        FormatSplit = FormatSplit.Substring(FormatSplit.Length - num.Length, num.Length);
                        arrFormat.Add(FormatSplit);
                        break;
                    case "R":
                        num = "";
                        for (int i = 0; i < FormatSplit.Length; i++) num = num + "0";
                        // Unlike Y and M, the running number is only padded, never cut: RRRR gives
                        // "0007" for 7 but "12345" for 12345.
                        arrFormat.Add(iRunning.ToString(num));
                        break;
                    case "'":
                        // A token that opens a quote without closing it adds nothing.
                        if (FormatSplit.EndsWith("'"))
                        {
                            arrFormat.Add(FormatSplit.Substring(1, FormatSplit.Length - 2));
                        }
                        break;
                }
            }

            string result = "";
            for (int i = 0; i < arrFormat.Count; i++)
            {
                result += arrFormat[i];
            }
            return result;
        }

        /// <summary>
        /// Builds a SELECT that returns, as NewAutoNumber, the next running number for FieldName
        /// among TableName rows whose value fits sFormat. Each token is rendered twice in step:
        /// arrFormatOrg builds the LIKE pattern, and arrFormat gives each fixed part's length. The
        /// SQL strips the fixed text before the running part, keeps the running part, converts it
        /// to Int and adds one to the maximum.
        /// </summary>
        public static string BuildRunningFormatSQL(string TableName, string FieldName, string sFormat)
        {
            ArrayList arrFormat = new ArrayList();
            ArrayList arrFormatOrg = new ArrayList();
            int year = DateTime.Now.Year;
            int month = DateTime.Now.Month;
            // Stays 0; it only supplies the number formatted into arrFormat's R slot.
            int lenRunning = 0;
            // Holds one '_' per R character. It is both the wildcard run in the pattern and the
            // marker that finds the R slot in the loop below.
            string strRunning = "";
            foreach (string FormatSplit2 in sFormat.Split("+".ToCharArray()))
            {
                string FormatSplit = FormatSplit2.Trim();
                switch (FormatSplit.Substring(0, 1))
                {
                    case "Y":
                        string num = "";
                        for (int i = 0; i < FormatSplit.Length; i++) num = num + "0";
                        FormatSplit = year.ToString(num);
                        FormatSplit = FormatSplit.Substring(FormatSplit.Length - num.Length, num.Length);
                        arrFormat.Add(FormatSplit);
                        arrFormatOrg.Add(FormatSplit);
                        break;
                    case "M":
                        num = "";
                        for (int i = 0; i < FormatSplit.Length; i++) num = num + "0";
                        FormatSplit = month.ToString(num);
                        FormatSplit = FormatSplit.Substring(FormatSplit.Length - num.Length, num.Length);
                        arrFormat.Add(FormatSplit);
                        arrFormatOrg.Add(FormatSplit);
                        break;
                    case "R":
                        num = "";
                        string num1="";
                        strRunning = "";
                        for (int i = 0; i < FormatSplit.Length; i++)
                        {
                            num = num + "0";
                            num1 = num1 + "_";
                            strRunning = strRunning + "_";
                        }
                        arrFormat.Add(lenRunning.ToString(num));
                        // This format has no digit placeholders, so formatting 0 yields just the
                        // underscores, equal to strRunning. Each '_' is a one-character LIKE
                        // wildcard, so RRRR matches exactly four characters.
                        arrFormatOrg.Add(lenRunning.ToString(num1));
                        break;
                    case "'":
                        if (FormatSplit.EndsWith("'"))
                        {
                            arrFormat.Add(FormatSplit.Substring(1, FormatSplit.Length - 2));
                            arrFormatOrg.Add(FormatSplit.Substring(1, FormatSplit.Length - 2));
                        }
                        break;
                }
            }

            string whereString = "";
            string whereStringOrg = "";
            string firstString = FieldName;
            // Becomes true at the R token, so tokens after it add no more Right() stripping.
            bool asign = false;
            for (int i = 0; i < arrFormat.Count; i++)
            {
                whereString += arrFormat[i];
                whereStringOrg += arrFormatOrg[i];
                // Each token before R wraps the expression in Right(x, Len(x) - k), removing its k
                // characters from the left.
                if (arrFormatOrg[i].ToString() != strRunning)
                {
                    if (asign == false)
                    {
                        firstString = "(Right(" + firstString + ",Len(" + firstString + ") - " + arrFormat[i].ToString().Length + "))";
                    }
                }
                else
                {
                    // Left() cuts the value to the running part's width only when more text
                    // follows it.
                    if (i < arrFormat.Count - 1)
                    {
                        firstString = "Left(" + firstString + "," + strRunning.Length + ")";
                    }
                    // Adds one to the maximum converted running part; Isnull gives 1 when no row
                    // matches the pattern.
                    firstString = "Isnull(Max(Convert(Int," + firstString + ")) + 1,1)";
                    asign = true;
                }
            }
            // For DocNo and "'INV'+YY+RRRR", nested Right() calls drop 3 and then 2 characters
            // before the Int conversion, over rows where DocNo is Like 'INV', the year digits and
            // '____'.
            firstString = "(" + firstString + ") as NewAutoNumber";
            StringBuilder strSQL = new StringBuilder();
            strSQL.AppendLine("Select " + firstString);
            strSQL.AppendLine("From " + TableName);
            // Quotes in the pattern are doubled so that literal text containing a quote stays
            // inside the SQL string.
            strSQL.AppendLine("Where " + FieldName + " Like '" + whereStringOrg.Replace("'", "''") + "'");
            return strSQL.ToString();
        }

        /// <summary>
        /// Convert Date To String
        /// </summary>
        public static string ConvertDateToString(DateTime cDate)
        {
            // Always formats with en-US rules, so the Gregorian calendar and the '/' separator
            // apply whatever the thread's culture is.
            return cDate.ToString("dd/MM/yyyy", (new CultureInfo("en-US")).DateTimeFormat);
        }

        /// <summary>
        /// Convert Date To String
        /// </summary>
        public static string ConvertDateToString(DateTime cDate, string dateFormat)
        {
            // Uses the same fixed en-US culture with a caller-given format, so month and day names
            // come out in English.
            return cDate.ToString(dateFormat, (new CultureInfo("en-US")).DateTimeFormat);
        }

        /// <summary>
        /// Convert Date To String
        /// </summary>
        public static string ConvertDateToString(DateTime cDate, string dateFormat, string culture)
        {
            // The culture name is resolved on every call. An unknown name throws
            // CultureNotFoundException, and a culture whose default calendar is not Gregorian
            // changes the year shown.
            return cDate.ToString(dateFormat, (new CultureInfo(culture)).DateTimeFormat);
        }

        /// <summary>
        /// Convert string to DateTime
        /// </summary>
        /// <param name="dateString">Date String string</param>
        /// <param name="format">DateFormat Type</param>
        /// <returns>DateTime Value</returns>
        public static DateTime StringToDate(string dateString, DateFormat format)
        {
            // Builds a midnight DateTime from fixed positions or split parts, so the text must
            // match the chosen layout exactly. Text too short for the positions, non-numeric parts
            // or an impossible day or month throw instead of returning a default.
            switch (format)
            {
                // Eight digits with no separator: characters 0-1 are the day, 2-3 the month and
                // 4-7 the year.
                case DateFormat.ddMMyyyy:
                    return new DateTime(
                                    int.Parse(dateString.Substring(4, 4)),
                                    int.Parse(dateString.Substring(2, 2)),
                                    int.Parse(dateString.Substring(0, 2)),
                                    0, 0, 0, 0
                                        );

                case DateFormat.ddMMyyyy_WithSlash:
                    // Parts are read as day, month, year; parts after the third are ignored, and
                    // fewer than three throw.
                    var dStringArr = dateString.Split('/');

                    return new DateTime(
                                        int.Parse(dStringArr[2]),
                                        int.Parse(dStringArr[1]),
                                        int.Parse(dStringArr[0]),
                                        0, 0, 0, 0
                                            );

                case DateFormat.ddMMyyyy_WithDash:
                    var dStringArr2 = dateString.Split('-');

                    return new DateTime(
                                        int.Parse(dStringArr2[2]),
                                        int.Parse(dStringArr2[1]),
                                        int.Parse(dStringArr2[0]),
                                        0, 0, 0, 0
                                            );

                // Eight digits: characters 0-3 are the year, 4-5 the month and 6-7 the day.
                case DateFormat.yyyyMMdd:
                    return new DateTime(
                                    int.Parse(dateString.Substring(0, 4)),
                                    int.Parse(dateString.Substring(4, 2)),
                                    int.Parse(dateString.Substring(6, 2)),
                                    0, 0, 0, 0
                                        );

                // Any other format value is read like the slash layout.
                default:
                    var dStringArr3 = dateString.Split('/');

                    return new DateTime(
                                        int.Parse(dStringArr3[2]),
                                        int.Parse(dStringArr3[1]),
                                        int.Parse(dStringArr3[0]),
                                        0, 0, 0, 0
                                            );
            }
        }

        /// <summary>
        /// Convert string to DateTime
        /// </summary>
        /// <param name="dateString">Date String string</param>
        /// <param name="timeString">Time String string</param>
        /// <param name="format">DateFormat Type</param>
        /// <returns>DateTime Value</returns>
        public static DateTime StringToDate(string dateString, string timeString, DateFormat format)
        {
            // Split once before the switch. Only the first two parts, hours and minutes, are used,
            // so seconds in the text are dropped, and a string without ':' throws whatever the
            // date layout.
            var time = timeString.Split(':');

            switch (format)
            {
                case DateFormat.ddMMyyyy:
                    // Seconds and milliseconds are always zero, and hour 24 or minute 60 throws.
                    return new DateTime(
                                    int.Parse(dateString.Substring(4, 4)),
                                    int.Parse(dateString.Substring(2, 2)),
                                    int.Parse(dateString.Substring(0, 2)),
                                    int.Parse(time[0]),
                                    int.Parse(time[1]),
                                    0, 0
                                        );

                case DateFormat.ddMMyyyy_WithSlash:
                    var dStringArr = dateString.Split('/');

                    return new DateTime(
                                        int.Parse(dStringArr[2]),
                                        int.Parse(dStringArr[1]),
                                        int.Parse(dStringArr[0]),
                                        int.Parse(time[0]),
                                        int.Parse(time[1]),
                                        0, 0
                                            );

                case DateFormat.ddMMyyyy_WithDash:
                    var dStringArr2 = dateString.Split('-');

                    return new DateTime(
                                        int.Parse(dStringArr2[2]),
                                        int.Parse(dStringArr2[1]),
                                        int.Parse(dStringArr2[0]),
                                        int.Parse(time[0]),
                                        int.Parse(time[1]),
                                        0, 0
                                            );

                case DateFormat.yyyyMMdd:
                    return new DateTime(
                                    int.Parse(dateString.Substring(0, 4)),
                                    int.Parse(dateString.Substring(4, 2)),
                                    int.Parse(dateString.Substring(6, 2)),
                                    int.Parse(time[0]),
                                    int.Parse(time[1]),
                                    0, 0
                                        );

                default:
                    var dStringArr3 = dateString.Split('/');

                    return new DateTime(
                                        int.Parse(dStringArr3[2]),
                                        int.Parse(dStringArr3[1]),
                                        int.Parse(dStringArr3[0]),
                                        int.Parse(time[0]),
                                        int.Parse(time[1]),
                                        0, 0
                                            );
            }
        }

        /// <summary>
        /// Convert DataRow to Dictionary
        /// </summary>
        /// <param name="dr">DataRow</param>
        /// <returns>Dictionary</returns>
        public static Dictionary<string, object> ConvertRowToClass(DataRow dr)
        {
            // Every column adds one entry keyed by its name, and DateTime columns add two more
            // text entries. If another column's name equals one of those derived keys, whichever
            // is written later wins.
            Dictionary<string, object> dic = new Dictionary<string, object>();

            foreach (DataColumn dc in dr.Table.Columns)
            {
                switch (dc.DataType.Name)
                {
                    case "String":
                        // DBNull becomes an empty string here, because its ToString is empty.
                        dic[dc.ColumnName] = dr[dc.ColumnName].ToString();
                        break;
                    case "DateTime":
                        // The raw value, DBNull included, is kept beside the formatted texts.
                        dic[dc.ColumnName] = dr[dc.ColumnName];
                        if (dr[dc.ColumnName] != DBNull.Value)
                        {
                            // The full text holds the date and the 24-hour time, the short text
                            // only the date, both with the fixed en-US culture.
                            dic[dc.ColumnName + "FullDateText"] = ((DateTime)dr[dc.ColumnName]).ToString("dd/MM/yyyy HH:mm", (new CultureInfo("en-US")).DateTimeFormat);
                            dic[dc.ColumnName + "ShortDateText"] = ((DateTime)dr[dc.ColumnName]).ToString("dd/MM/yyyy", (new CultureInfo("en-US")).DateTimeFormat);
                        }
                        else
                        {
                            dic[dc.ColumnName + "FullDateText"] = "";
                            dic[dc.ColumnName + "ShortDateText"] = "";
                        }
                        break;
                    case "Decimal":
                    case "Double":
                        if (dr[dc.ColumnName] != DBNull.Value)
                        {
                            // The value passes through text in the current culture, so a Decimal
                            // becomes a Double and may lose digits beyond about 15 significant
                            // figures.
                            dic[dc.ColumnName] = System.Convert.ToDouble(dr[dc.ColumnName].ToString());
                        }
                        else
                        {
                            // A null stores the int 0, not a double, so readers see a different
                            // boxed type for null rows.
                            dic[dc.ColumnName] = 0;
                        }
                        break;
                    case "Boolean":
                        if (dr[dc.ColumnName] != DBNull.Value)
                        {
                            dic[dc.ColumnName] = dr[dc.ColumnName];
                        }
                        else
                        {
                            // Null booleans become false instead of DBNull.
                            dic[dc.ColumnName] = false;
                        }
                        break;
                    default:
                        // Other types, such as Int32, keep the raw value, including DBNull.
                        dic[dc.ColumnName] = dr[dc.ColumnName];
                        break;
                }
            }

            return dic;
        }

        /// <summary>
        /// Convert DataTable rows to Dictionary list
        /// </summary>
        /// <param name="dt">Datatable</param>
        /// <returns>List Dictionary</returns>
        public static List<Dictionary<string, object>> ConvertRowToClass(DataTable dt)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();

            // Produces one dictionary per row, in the table's row order; an empty table gives an
            // empty list.
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(Convert.ConvertRowToClass(dr));
            }

            return list;
        }

        /// <summary>
        /// Indexed by digit value, with an empty word at 0 so that zero digits add nothing.
        /// </summary>
        static string[] StrNumber = new string[] { "", "หนึ่ง", "สอง", "สาม", "สี่", "ห้า", "หก", "เจ็ด", "แปด", "เก้า" };
        /// <summary>
        /// Place words for positions 0 to 5 inside a six-digit group; index 6 is the word added
        /// after each completed group of six.
        /// </summary>
        static string[] StrUnit = new string[] { "", "สิบ", "ร้อย", "พัน", "หมื่น", "แสน", "ล้าน" };

        /// <summary>
        /// Convert Money To Thai Baht
        /// </summary>
        /// <param name="Money">Money Value</param>
        public static string GetMoneyString(decimal Money)
        {
            // Rounds to two decimals and splits the text at '.' into whole digits and two fraction
            // digits.
            string[] Num = Money.ToString("0.00").Split('.');
            string ConvMoney = "";
            // Walks the digits from the most significant, with i as the position counted from the
            // right. i % 6 gives the place inside a six-digit group, so the place words repeat per
            // group and the group word is added at each multiple of six.
            for (int i = Num[0].Length - 1; i >= 0; i--)
            {
                // A tens digit of 1 is written as the tens word alone, and a 2 as a special prefix
                // plus the tens word, instead of the digit word.
                if (i % 6 == 1 && Num[0][(Num[0].Length - 1 - i)] - 48 == 1)
                    ConvMoney += StrUnit[i % 6];
                else if (i % 6 == 1 && Num[0][(Num[0].Length - 1 - i)] - 48 == 2)
                    ConvMoney += "ยี่" + StrUnit[i % 6];
                else if (i % 6 == 0 && Num[0][(Num[0].Length - 1 - i)] - 48 == 1 && i + 1 < Num[0].Length && Num[0][(Num[0].Length - 2 - i)] != '0')
                    ConvMoney += "เอ็ด";
                else
                    ConvMoney += StrNumber[Num[0][(Num[0].Length - 1 - i)] - 48] + (Num[0][(Num[0].Length - 1 - i)] - 48 == 0 ? "" : StrUnit[i % 6]);
                // For 1000000, i = 6 writes the word for one and then the group word, and the six
                // zeros add nothing.
                if (i % 6 == 0 && i > 0)
                    ConvMoney += StrUnit[6];
            }
            // A fixed unit word follows the whole part; an amount of 0 gives only this word,
            // because each zero digit adds an empty word.
            ConvMoney += "บาท";
            // When the fraction is "00", a closing word ends the text. Otherwise the two fraction
            // digits are read with the same tens and units rules, followed by a second unit word.
            if (Num[1] != "00")
            {
                for (int i = Num[1].Length - 1; i >= 0; i--)
                {
                    if (i == 1 && Num[1][(Num[1].Length - 1 - i)] - 48 == 1)
                        ConvMoney += StrUnit[i];
                    else if (i == 1 && Num[1][(Num[1].Length - 1 - i)] - 48 == 2)
                        ConvMoney += "ยี่" + StrUnit[i];
                    else if (i == 0 && Num[1][(Num[1].Length - 1 - i)] - 48 == 1 && Num[1][0] != '0')
                        ConvMoney += "เอ็ด";
                    else
                        ConvMoney += StrNumber[Num[1][(Num[1].Length - 1 - i)] - 48] + (Num[1][(Num[1].Length - 1 - i)] - 48 == 0 ? "" : StrUnit[i]);
                }
                ConvMoney += "สตางค์";
            }
            else
            {
                ConvMoney += "ถ้วน";
            }

            return ConvMoney;
        }

        /// <summary>
        /// Convert string to Byte Array
        /// </summary>
        /// <param name="str">String Text</param>
        public static byte[] GetBytes(string str)
        {
            // Copies the raw UTF-16 code units, two bytes per char in machine byte order, with no
            // encoding step: "ab" gives 4 bytes.
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Convert Byte Array to string
        /// </summary>
        /// <param name="bytes">Byte Array</param>
        public static string GetString(byte[] bytes)
        {
            // Inverse of GetBytes. The length must be even, because an odd length leaves the char
            // buffer one byte short and BlockCopy throws.
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        /// <summary>
        /// Describes the gap between two times as text, naming only the nonzero day, hour, minute
        /// and second parts: a 90-second gap gives "1 minute, 30 seconds". Milliseconds are
        /// ignored, so any gap under a second gives "0 seconds".
        /// </summary>
        public static string GetTimeText(DateTime sDate, DateTime eDate)
        {
            TimeSpan timeDifference = eDate - sDate;
            // Duration() makes the zero tests work in either order, but the numbers come from the
            // signed span, so an eDate earlier than sDate prints minus signs.
            string result = string.Format("{0}{1}{2}{3}",
                            timeDifference.Duration().Days > 0 ? string.Format("{0:0} day{1}, ", timeDifference.Days, timeDifference.Days == 1 ? string.Empty : "s") : string.Empty,
                            timeDifference.Duration().Hours > 0 ? string.Format("{0:0} hour{1}, ", timeDifference.Hours, timeDifference.Hours == 1 ? string.Empty : "s") : string.Empty,
                            timeDifference.Duration().Minutes > 0 ? string.Format("{0:0} minute{1}, ", timeDifference.Minutes, timeDifference.Minutes == 1 ? string.Empty : "s") : string.Empty,
                            timeDifference.Duration().Seconds > 0 ? string.Format("{0:0} second{1}", timeDifference.Seconds, timeDifference.Seconds == 1 ? string.Empty : "s") : string.Empty);

            // Only the seconds part has no trailing ", ", so this removes the comma left when
            // seconds are zero, as in "1 day, 5 minutes".
            if (result.EndsWith(", ")) result = result.Substring(0, result.Length - 2);

            if (string.IsNullOrEmpty(result))
                result = "0 seconds";

            return result;
        }
    }
}
