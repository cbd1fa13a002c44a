using ACL.Sys;

namespace Waiver.Model;

public class DateTools
{
    /// <summary>
    /// The default date stands for "not given" and is replaced by today.
    /// </summary>
    public static DateOnly TodayIfDefault(DateOnly dateTime) => dateTime == default ? DateOnly.FromDateTime(Time.Now.Date) : dateTime;
    public static int CalculateAge(DateOnly birthDate, DateOnly now = default)
    {
        now = TodayIfDefault(now);
        // Subtracts a year when the birthday has not come yet that year; e.g. born 2000-06-15, on
        // 2024-06-14 the age is 23.
        int age = now.Year - birthDate.Year;
        int monthDifference = now.Month - birthDate.Month;
        int dayDifference = now.Day - birthDate.Day;
        // Falls der Geburtstag in diesem Jahr noch nicht erreicht wurde, ziehen wir 1 Jahr ab
        if (monthDifference < 0 || (monthDifference == 0 && dayDifference < 0)) return age - 1;

        return age;
    }

}
