/*
 * Converts a Gregorian date to the Vietnamese lunar date by astronomical reckoning. The date
 * becomes a Julian day number, and NewMoonDay finds the new moon that opens its lunar month.
 * LunarMonth11 finds the month-11 starts on either side of the date, which fix the lunar year and
 * anchor the month count. When 13 months lie between those two starts, LeapMonthOffset finds the
 * month in which the sun enters no new sector, and that month becomes the leap month. Every helper
 * is a pure function of its arguments.
 */
using System;

namespace framewordv2.Module
{
    /// <summary>
    /// Solar (Gregorian) date to the Vietnamese lunar date, reckoned at UTC+7: the new moons and the
    /// sun's longitude fix where each lunar month starts, and month 11 holds the winter solstice.
    /// </summary>
    public static class convertSolar2Lunar
    {
        const double TimeZone = 7.0;

        /// <summary>Returns { lunar day, lunar month, lunar year, 1 if the month is a leap month else 0 }.</summary>
        public static int[] convertSolar2Lunars(DateTime date)
        {
            int dayNumber = JdFromDate(date.Day, date.Month, date.Year);
            // Estimates how many mean lunations of 29.530588853 days have passed since new moon k
            // = 0. The new moon k + 1 is tried first, and k is taken when that new moon is still
            // after the date.
            int k = (int)Math.Floor((dayNumber - 2415021.076998695) / 29.530588853);
            int monthStart = NewMoonDay(k + 1);
            if (monthStart > dayNumber)
                monthStart = NewMoonDay(k);
            int a11 = LunarMonth11(date.Year);
            int b11 = a11;
            int lunarYear;
            // If this year's month 11 starts on or after the date's month, the date lies in the
            // lunar year that ends with it, so the count starts from last year's month 11.
            // Otherwise the count starts from this year's month 11 and runs to next year's.
            if (a11 >= monthStart)
            {
                lunarYear = date.Year;
                a11 = LunarMonth11(date.Year - 1);
            }
            else
            {
                lunarYear = date.Year + 1;
                b11 = LunarMonth11(date.Year + 1);
            }
            int lunarDay = dayNumber - monthStart + 1;
            // Month starts lie 29 or 30 days apart, so dividing by 29 counts the months since a11.
            // For example, 59 days gives 2, so the month number is 13, which wraps to month 1.
            int diff = (monthStart - a11) / 29;
            int lunarLeap = 0;
            int lunarMonth = diff + 11;
            // More than 365 days between two month-11 starts means the year has 13 months. From
            // the leap month on, month numbers drop by one, so the leap month repeats the number
            // of the month before it.
            if (b11 - a11 > 365)
            {
                int leapMonthDiff = LeapMonthOffset(a11);
                if (diff >= leapMonthDiff)
                {
                    lunarMonth = diff + 10;
                    if (diff == leapMonthDiff)
                        lunarLeap = 1;
                }
            }
            if (lunarMonth > 12)
                lunarMonth -= 12;
            // Months 11 and 12 at the start of the count (diff under 4) belong to the lunar year
            // before the one chosen above.
            if (lunarMonth >= 11 && diff < 4)
                lunarYear -= 1;
            return new[] { lunarDay, lunarMonth, lunarYear, lunarLeap };
        }

        static int JdFromDate(int dd, int mm, int yy)
        {
            int a = (14 - mm) / 12;
            int y = yy + 4800 - a;
            int m = mm + 12 * a - 3;
            // Worked example for 1 January 2000: a = 1, y = 6799, m = 10, giving 1 + 306 + 2481635
            // + 1699 - 67 + 16 - 32045 = 2451545.
            int jd = dd + (153 * m + 2) / 5 + 365 * y + y / 4 - y / 100 + y / 400 - 32045;
            // Below this day number the date is read as a Julian-calendar date and recomputed
            // without the century corrections.
            if (jd < 2299161)
                jd = dd + (153 * m + 2) / 5 + 365 * y + y / 4 - 32083;
            return jd;
        }

        /// <summary>The day (Julian day number, local time) of the k-th new moon after 1900-01-01.</summary>
        static int NewMoonDay(int k)
        {
            double T = k / 1236.85, T2 = T * T, T3 = T2 * T, dr = Math.PI / 180;
            double jd1 = 2415020.75933 + 29.53058868 * k + 0.0001178 * T2 - 0.000000155 * T3;
            jd1 += 0.00033 * Math.Sin((166.56 + 132.87 * T - 0.009173 * T2) * dr);
            double M = 359.2242 + 29.10535608 * k - 0.0000333 * T2 - 0.00000347 * T3;
            double Mpr = 306.0253 + 385.81691806 * k + 0.0107306 * T2 + 0.00001236 * T3;
            double F = 21.2964 + 390.67050646 * k - 0.0016528 * T2 - 0.00000239 * T3;
            double c1 = (0.1734 - 0.000393 * T) * Math.Sin(M * dr) + 0.0021 * Math.Sin(2 * dr * M)
                - 0.4068 * Math.Sin(Mpr * dr) + 0.0161 * Math.Sin(dr * 2 * Mpr) - 0.0004 * Math.Sin(dr * 3 * Mpr)
                + 0.0104 * Math.Sin(dr * 2 * F) - 0.0051 * Math.Sin(dr * (M + Mpr)) - 0.0074 * Math.Sin(dr * (M - Mpr))
                + 0.0004 * Math.Sin(dr * (2 * F + M)) - 0.0004 * Math.Sin(dr * (2 * F - M))
                - 0.0006 * Math.Sin(dr * (2 * F + Mpr)) + 0.0010 * Math.Sin(dr * (2 * F - Mpr))
                + 0.0005 * Math.Sin(dr * (2 * Mpr + M));
            double deltat = T < -11
                ? 0.001 + 0.000839 * T + 0.0002261 * T2 - 0.00000845 * T3 - 0.000000081 * T * T3
                : -0.000278 + 0.000265 * T + 0.000262 * T2;
            // Adds half a day and the UTC+7 offset before flooring, so the new moon lands on its
            // local calendar day.
            return (int)Math.Floor(jd1 + c1 - deltat + 0.5 + TimeZone / 24);
        }

        /// <summary>The sun's longitude on that day, in one of 12 sectors of 30 degrees.</summary>
        static int SunLongitude(int jdn)
        {
            double T = (jdn - 2451545.5 - TimeZone / 24) / 36525, T2 = T * T, dr = Math.PI / 180;
            double M = 357.52910 + 35999.05030 * T - 0.0001559 * T2 - 0.00000048 * T * T2;
            double L0 = 280.46645 + 36000.76983 * T + 0.0003032 * T2;
            double DL = (1.914600 - 0.004817 * T - 0.000014 * T2) * Math.Sin(dr * M)
                + (0.019993 - 0.000101 * T) * Math.Sin(dr * 2 * M) + 0.000290 * Math.Sin(dr * 3 * M);
            double L = (L0 + DL) * dr;
            L -= Math.PI * 2 * Math.Floor(L / (Math.PI * 2));
            // L was brought into [0, 2π) above. Dividing by π/6 gives a sector from 0 to 11, so
            // sector 9 starts at 270 degrees, the winter solstice.
            return (int)Math.Floor(L / Math.PI * 6);
        }

        /// <summary>The first day of the lunar month 11 that ends the solar year yy.</summary>
        static int LunarMonth11(int yy)
        {
            int off = JdFromDate(31, 12, yy) - 2415021;
            int k = (int)Math.Floor(off / 29.530588853);
            int nm = NewMoonDay(k);
            // If the sun is already at 270 degrees or beyond when this month starts, the solstice
            // fell in the month before, so that earlier month is month 11.
            if (SunLongitude(nm) >= 9)
                nm = NewMoonDay(k - 1);
            return nm;
        }

        static int LeapMonthOffset(int a11)
        {
            // k is the lunation index of a11 itself, rounded, so k + 1 is the month after it.
            int k = (int)Math.Floor((a11 - 2415021.076998695) / 29.530588853 + 0.5);
            int i = 1;
            int arc = SunLongitude(NewMoonDay(k + i));
            int last;
            // Walks the months after a11 until one starts in the same sector as the month after
            // it, meaning the sun enters no new sector during it. i - 1 is that month's offset
            // from a11, and the walk stops at offset 13 if no such month is found.
            do
            {
                last = arc;
                i++;
                arc = SunLongitude(NewMoonDay(k + i));
            } while (arc != last && i < 14);
            return i - 1;
        }
    }
}
