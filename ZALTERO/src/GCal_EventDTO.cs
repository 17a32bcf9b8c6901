/*
 * Flattens a Google Calendar Event into a plain object holding the id, summary, description, an
 * all-day flag and three DateAndTime values; GetEventsAsJson serializes lists of these. The
 * constructor reads the event once. Both putDataToDateAndTime overloads end in the EventDateTime
 * version, which prefers a timed value, falls back to parsing the date-only string, and sets every
 * field to -1 when neither yields a date.
 */
using Google.Apis.Calendar.v3.Data;
using System;

namespace ZALTERO
{
    class GCal_EventDTO
    {
        public string Id { get; private set; }

        public string Summary { get; private set; }

        public string Description { get; private set; }

        public bool IsAllDayEvent { get; private set; }

        public DateAndTime Start { get; private set; }

        public DateAndTime End { get; private set; }

        public DateAndTime Updated { get; private set; }

        /// <summary>
        /// The event and its Start and End must be non-null, because their members are read without
        /// checks.
        /// </summary>
        public GCal_EventDTO(Event calendarEvent)
        {
            Id = calendarEvent.Id;
            Summary = calendarEvent.Summary;
            Description = calendarEvent.Description;
            IsAllDayEvent = isAllDayEvent(calendarEvent);
            Start = putDataToDateAndTime(calendarEvent.Start);
            End = putDataToDateAndTime(calendarEvent.End);
            // Updated is a nullable DateTime, so it goes through the wrapping overload. A null
            // Updated has neither DateTime nor Date and therefore becomes all -1.
            Updated= putDataToDateAndTime(calendarEvent.Updated);
        }

        private bool isAllDayEvent(Event calendarEvent)
        {
            /* we can use calendarEvent.Status=="confirmed" 
                        but when I create event with roundly time 
                        it doesn't confirm but created and 
                        timeset so I rely on check the date or datetime
                        if filled without hours in the "start" and "end" section
                    */
            if (calendarEvent.Start.DateTime.HasValue)
            {
                // Only Start is checked, so a timed start makes the event not all-day whatever End
                // holds.
                return false;
            }
            return true;
        }

        private DateAndTime putDataToDateAndTime(EventDateTime eventDateTime)
        {
            DateAndTime result = new DateAndTime();

            if (eventDateTime.DateTime.HasValue)
            {
                result.Year = eventDateTime.DateTime.Value.Year;
                result.Month = eventDateTime.DateTime.Value.Month;
                result.Day = eventDateTime.DateTime.Value.Day;
                result.Hour = eventDateTime.DateTime.Value.Hour;
                result.Min = eventDateTime.DateTime.Value.Minute;
                result.Sec = eventDateTime.DateTime.Value.Second;
            }
            else
            {
                DateTime datetime;
                // A date-only string such as "2024-05-17" parses to midnight, so Hour, Min and Sec
                // come out 0; parsing uses the current culture.
                if (DateTime.TryParse(eventDateTime.Date, out datetime))
                {
                    result.Year = datetime.Year;
                    result.Month = datetime.Month;
                    result.Day = datetime.Day;
                    result.Hour = datetime.Hour;
                    result.Min = datetime.Minute;
                    result.Sec = datetime.Second;
                }
                else
                {
                    // A value of -1 in every field marks a value with no usable date.
                    result.Year = -1;
                    result.Month = -1;
                    result.Day = -1;
                    result.Hour = -1;
                    result.Min = -1;
                    result.Sec = -1;
                }
            }
            return result;
        }

        private DateAndTime putDataToDateAndTime(DateTime? dateTime)
        {
            // Wrapping the nullable value lets the timed and date-only cases share one conversion
            // path.
            EventDateTime eventDateTime = new EventDateTime();
            eventDateTime.DateTime = dateTime;
            return putDataToDateAndTime(eventDateTime);
        }
    }
}
