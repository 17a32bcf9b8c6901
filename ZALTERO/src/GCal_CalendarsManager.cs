/*
 * Lists the calendars visible to the authorized account through the Google Calendar API and
 * exposes the results to COM callers. Each public method first obtains a new CalendarService, then
 * fetches the calendar list. Any request failure is logged and returned as an empty array or an
 * empty string instead of being thrown. Name-to-ID lookups are cached in a static dictionary that
 * every instance shares.
 */
using System;
using System.Collections.Generic;
using Google.Apis.Calendar.v3;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("B6356368-BB3B-4A49-AD05-0D2143E29572")]
    public class GCal_CalendarsManager
    {
        public GCal_CalendarsManager()
        {
             // The cache is static, so only the first constructed instance creates it; later
             // instances reuse the IDs already found.
             if(readycalendarNames==null)
            {
                readycalendarNames = new Dictionary<string, string>();
            } 
        }
        /// <summary>
        /// Keys are names exactly as callers passed them, values are calendar IDs, and entries are
        /// never removed.
        /// </summary>
        private static Dictionary<string, string> readycalendarNames;

        CalendarService service;

        private void initServiceIfNotExist()
        {
            // Despite the name, the service is replaced on every call, so each public method uses
            // a service obtained just before its request.
            service = null;
            service= new GCal_Authorizer().GetService();
        }


        /// <summary>
        /// Get All calendars owner (include shared calendars)
        /// </summary>
        /// <returns>owner calendars</returns>
        public string[] GetCalendarsNames()
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetCalendarsNames()", this);
            List<string> Calendars = new List<string>();
            initServiceIfNotExist();
            IList<Google.Apis.Calendar.v3.Data.CalendarListEntry> CalendarsList = null;
            try
            {
                CalendarsList = service.CalendarList.List().Execute().Items;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
                return Calendars.ToArray();
            }
            // Each entry becomes a role digit followed by the summary; for example, a writer
            // calendar named "Work" gives "3Work". Roles other than owner, freeBusyReader and
            // writer all map to "2".
            string rule = "";
            foreach (var calendar in CalendarsList)
            {
                if (calendar.AccessRole == "owner")
                {
                    rule = "1";
                }
                else if (calendar.AccessRole == "freeBusyReader")
                {
                    rule = "4";
                }
                else if (calendar.AccessRole == "writer")
                {
                    rule = "3";
                }
                else
                {
                    rule = "2";
                }
                rule += calendar.Summary;
                Calendars.Add(rule);
            }
            return Calendars.ToArray();
        }

        
        /// <summary>
        /// Get a calendar ID by its name (uses cache in case it is already been asked)
        /// </summary>
        /// <param name="calendarName">calendar name</param>
        /// <returns>calendar ID</returns>
        public string GetCalendarIDFromCalendarName(string calendarName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("GetCalendarIDFromCalendarName(" + calendarName + ")", this);
            string calendarID;
            // The lookup is exact, so "work" and "Work" are cached under separate keys even though
            // the search below ignores case.
            if (readycalendarNames.TryGetValue(calendarName, out calendarID))
            {
                return calendarID;
            }

            initServiceIfNotExist();
            IList<Google.Apis.Calendar.v3.Data.CalendarListEntry> calendars = null;
            try
            {
                calendars = service.CalendarList.List().Execute().Items;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
                // An empty string covers both a failed request and no match, and neither outcome
                // is cached, so the next call queries again.
                return "";
            }
            for (int i = 0; i < calendars.Count; i++)
            {
                // Both sides are lowercased, so "Work" matches a calendar titled "WORK"; the first
                // match in list order wins.
                if (calendars[i].Summary.ToLower() == calendarName.ToLower())
                {
                    // This guard keeps Add from throwing when the same name is already cached.
                    if(!readycalendarNames.ContainsKey(calendarName))
                    
                readycalendarNames.Add(calendarName, calendars[i].Id);
                    

                    return calendars[i].Id;
                }
            }
            return "";
        }

        /// <summary>
        /// Get the name of the user's primary calendar
        /// </summary>
        /// <returns>name of user primary calendar, or empty if there is none</returns>
        public string GetNameOfPrimaryCalendar()
        {
            initServiceIfNotExist();            
            try
            {              
                foreach (var calendar in service.CalendarList.List().Execute().Items)
                {
                    // Primary is nullable; entries without a value count as not primary. If no
                    // entry is flagged or the request fails, the method returns "".
                    if (calendar.Primary.HasValue)
                    {
                        if (calendar.Primary.Value)
                        {
                            return calendar.Summary;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e, this);
            }
            return "";
        }
    }
}
