/*
 * Declares two enums, one for date layouts and one for calendar languages, with no behavior of
 * their own.
 */
namespace PELRAZO.Utilities
{
    /// <summary>
    /// Members start at 1, so a default DateFormat value of 0 matches no named member.
    /// </summary>
    public enum DateFormat
    {
        ddMMyyyy = 1,
        ddMMyyyy_WithSlash = 2,
        ddMMyyyy_WithDash = 3,
        yyyyMMdd = 4
    }

    public enum CalendarLanguage
    {
        Thai,
        English,
        German,
        French,
        Italian,
        Spainish
    }
}
