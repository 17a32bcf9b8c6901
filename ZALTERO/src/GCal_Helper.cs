using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("35B7FDA9-28C3-4E01-A195-01D6C280484F")]
    public class GCal_Helper
    {

        /// <summary>
        /// Static cache shared by all instances in the process; it is never trimmed, so it grows
        /// with every distinct date pair compared.
        /// </summary>
        private static Dictionary<string,int> comparedDates;

        public GCal_Helper()
        {
            if(comparedDates==null)
            {
                comparedDates = new Dictionary<string, int>();
            }
        }
        /// <summary>
        /// Count of days for a specific month
        /// </summary>
        /// <param name="month">For which month</param>
        /// <param name="year">For which year</param>
        /// <returns>28..31 days (29 in case february & leap year)</returns>
        public int GetDaysCountOfMonth(int month, int year)
        {
            // Throws ArgumentOutOfRangeException if month is outside 1..12.
            return DateTime.DaysInMonth(year, month);
        }

        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns>0..6 (Sunday 0)</returns>
        public int GetFirstDayOfMonth(int month, int year)
        {
            DateTime dt = new DateTime(year, month, 1);
            return (int)dt.DayOfWeek;            
            /* start count from here 0..6 so Sunday here take 0 , it is matches with the wpf calendar control */
        }

        /// <returns> return date as yyyy-mm-dd for convince external use</returns>
        public string GetTodayDateString()
        {            
            return DateTime.Now.ToString("yyyy-MM-dd");
        }

        /// <param name="date1"></param>
        /// <param name="date2"></param>
        /// <param name="compareDateWithoutTime">If true it will compare these dates without time in this case only the date section </param>
        public int CompareDate(string date1, string date2, bool compareDateWithoutTime)
        {
            // The key is built from the raw strings, so the same dates written differently are
            // cached separately.
            string cacheKey = date1 + "|" + date2 + "|" + compareDateWithoutTime + "|" + System.Threading.Thread.CurrentThread.CurrentCulture.Name;

            int cachedValue;
            if (comparedDates.TryGetValue(cacheKey, out cachedValue))
            {
                // Cached values are the raw DateTime.Compare results; they are returned as stored,
                // without the -1/0/1 mapping below.
                return cachedValue;
            }

            DateTime dt1, dt2;
            // Parsing uses the current thread culture.
            if (DateTime.TryParse(date1, out dt1) && DateTime.TryParse(date2, out dt2))
            {
                if (compareDateWithoutTime)
                {
                    dt1 = dt1.Date;
                    dt2 = dt2.Date;
                }
                int compareResult = DateTime.Compare(dt1, dt2);
                if (!comparedDates.ContainsKey(cacheKey))
                {
                    comparedDates.Add(cacheKey, compareResult);
                }
                if (compareResult < 0)
                {
                    return -1;
                }
                else if (compareResult == 0)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }

            }            
            Logger2Pipe.GetInstance().Write_WARN($"CompareDate({date1},{date2}) Parse error.", this);
            // errors of parsing date
            return -2;
        }

        public string ConvertDateToString(string date, string displayedFormat, string langCode)
        {
            System.Globalization.CultureInfo culture;
            try
            {
                int langCodeAsNum;
                // The language code can be a numeric LCID such as "1033" or a culture name such as
                // "en-US".
                if (int.TryParse(langCode, out langCodeAsNum))
                {
                    culture = new System.Globalization.CultureInfo(langCodeAsNum);
                }
                else
                {
                    culture = new System.Globalization.CultureInfo(langCode);
                }
            }
            catch(Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN("Fail create culture info with this lang code ("+langCode+")",e,this);
                return date;
            }
            DateTime dateTime;
            // The date is parsed and written with that culture, so a day-first input such as
            // "03/04/2024" is read according to it; the calling thread keeps its own culture.
            if (DateTime.TryParse(date, culture, System.Globalization.DateTimeStyles.None, out dateTime))
            {
                return dateTime.ToString(displayedFormat, culture);
            }
            // Input that cannot be parsed is returned unchanged.
            return date;
        }
    }
}
