/*
 * Holds a calendar date and a clock time as six plain integer fields.
 */
namespace ZALTERO
{
    struct DateAndTime
    {
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Min;
        public int Sec;
    }
}
