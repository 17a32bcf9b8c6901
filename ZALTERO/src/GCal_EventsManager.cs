using System;
using System.Collections.Generic;
using System.Linq;
using Google.Apis.Calendar.v3;
using System.Linq.Expressions;
using Google.Apis.Requests;
using Newtonsoft.Json;
using System.IO;
using System.Runtime.InteropServices;

namespace ZALTERO
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("D38243A5-9A9C-41CE-A080-874A5737D803")]
    public class GCal_EventsManager
    {
        CalendarService service;

        /// <summary>
        /// Created with the instance and not used by the methods here.
        /// </summary>
        WiFiManager wifi = null;

        public GCal_EventsManager()
        {
            wifi = new WiFiManager();
        }


        private void initServiceIfNotExist()
        {
            service = null;
            service = new GCal_Authorizer().GetService();
        }


        struct lastSendedEvents
        {
            public lastSendedEvents(string eventsAsJson,string calendarId)
            {
                EventsAsJson = eventsAsJson;
                CalendarID = calendarId;
            }

            public string EventsAsJson { get; }
            public string CalendarID { get; }

        };

        /// <summary>
        /// Holds the result of the last GetEventsAsJson call on this instance only;
        /// SaveEventsAsJsonToFileByCalendarName writes it out.
        /// </summary>
        lastSendedEvents lastSendedEventsAsJson;


        /// <summary>
        /// Get the events of specific calendar, current year & future days as json string from the online calendar,
        /// , this function caches the last sending events in case on
        /// future need to save the events in local disk
        /// </summary>
        /// <param name="getOldEvents">true to show day-ends events & false to show after current day events</param>
        /// <param name="calendarID">calendar ID, in case it is null or empty it will use "primary" calendar</param>
        /// <param name="year">year of events, in case it is zero it will use current year</param>
        /// <returns>events as json string</returns>
        public string GetEventsAsJson(bool getOldEvents, string calendarID, int year)
        {
            Logger2Pipe.GetInstance().Write_TRACE($"GetEventsAsJson({getOldEvents},{calendarID},{year})", this);
            List<GCal_EventDTO> result = new List<GCal_EventDTO>();
            if (string.IsNullOrEmpty(calendarID))
            {
                calendarID = "primary";
            }
            if (year == 0)
            {
                year = DateTime.Now.Year;
            }
            initServiceIfNotExist();
            EventsResource.ListRequest ListRequest = service.Events.List(calendarID);
            if (!getOldEvents)
            {
                // Without old events the window starts now, so events that already started earlier
                // today are left out.
                ListRequest.TimeMin = DateTime.Now;
            }
            else
            {
                ListRequest.TimeMin = new DateTime(year, 01, 01);
            }
            // TimeMax is midnight at the start of 1 January of the next year, so all of 31 December
            // is included.
            ListRequest.TimeMax = new DateTime(year + 1, 01, 01);
            ListRequest.ShowDeleted = false;
            // Recurring events are expanded into single instances, which OrderBy StartTime
            // requires.
            ListRequest.SingleEvents = true;
            // Only one page is read, at most 2500 events.
            ListRequest.MaxResults = 2500;
            ListRequest.OrderBy = EventsResource.ListRequest.OrderByEnum.StartTime;

            // List events.
            Google.Apis.Calendar.v3.Data.Events events=null;
            try
            {
                events = ListRequest.Execute();
            }
            catch(Exception e)
            {
                // On failure an empty JSON array "[]" is still returned but not cached.
                Logger2Pipe.GetInstance().Write_WARN("GetEventsAsJson",e, this);
                //return a empty events just in case
                this.lastSendedEventsAsJson = default(lastSendedEvents);
                return JsonConvert.SerializeObject(result);
            }
            if (events!=null && events.Items != null && events.Items.Count > 0)
            {
                foreach (var eventItem in events.Items)
                {                    
                    result.Add(new GCal_EventDTO(eventItem));
                }
            }
            string jsonEvents = JsonConvert.SerializeObject(result);
            // The cache is keyed by the calendar id used, which may be "primary".
            this.lastSendedEventsAsJson = new lastSendedEvents(jsonEvents,calendarID);
            return jsonEvents;
        }

        /// <summary>
        /// Insert event to calendar
        /// </summary>
        /// <param name="calendarID">calendar ID</param>
        /// <param name="summary">event summary( the event name )</param>
        /// <param name="description">event description</param>
        /// <param name="datStart">the start date & time of event</param>
        /// <param name="datEnd">the end date & time of event</param>
        /// <returns>true if the event created successfully online, otherwise false</returns>
        public bool Create(string calendarID, string summary, string description, string datStart, string datEnd)
        {
            Logger2Pipe.GetInstance().Write_TRACE("Create(...)", this);
            if (string.IsNullOrEmpty(calendarID))
            {
                calendarID = "primary";
            }
            Google.Apis.Calendar.v3.Data.Event newEventData = convertParamsToEvent(summary, description, datStart, datEnd);
            initServiceIfNotExist();
            try
            {
                HttpExceptionHandler exceptionHandler = new HttpExceptionHandler();
                EventsResource.InsertRequest request = service.Events.Insert(newEventData, calendarID);
                // Attendees are notified when an event is created.
                request.SendNotifications = true;
                request.AddExceptionHandler(exceptionHandler);
                request.AddUnsuccessfulResponseHandler(exceptionHandler);
                // Any non-success response throws, so reaching the next line means the insert
                // succeeded.
                var result = request.Execute();
                return true;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN("Create", e, this);
                return false;
            }
        }

        private Google.Apis.Calendar.v3.Data.Event convertParamsToEvent(string summary, string description, string datStart, string datEnd)
        {
            return convertParamsToEvent("",summary, description, datStart, datEnd);
        }

        /// <summary>
        /// An empty id lets the service assign one.
        /// </summary>
        private Google.Apis.Calendar.v3.Data.Event convertParamsToEvent(string id, string summary, string description, string datStart, string datEnd)
        {
            Google.Apis.Calendar.v3.Data.Event result = new Google.Apis.Calendar.v3.Data.Event();
            if(!string.IsNullOrEmpty(id))
            {
                result.Id = id;
            }
            result.Summary = summary;
            result.Description = description;

            bool hasHourse_start = dateHasHours(datStart);
            bool hasHourse_end = dateHasHours(datEnd);

            Google.Apis.Calendar.v3.Data.EventDateTime EDTStart = new Google.Apis.Calendar.v3.Data.EventDateTime();
            Google.Apis.Calendar.v3.Data.EventDateTime EDTEnd = new Google.Apis.Calendar.v3.Data.EventDateTime();
          
            // its better strategy on checking DateTime 
            // because the Date has +1 day if we give it date without hour
            if (hasHourse_start && hasHourse_end != false)
            {
                try
                {
                    // A start that cannot be parsed is logged and left unset, and the request is
                    // still sent.
                    EDTStart.DateTime = DateTime.Parse(datStart);
                }
                catch (FormatException e)
                {
                    Logger2Pipe.GetInstance().Write_WARN("date start= "+datStart, e,this);
                }
                catch (Exception e)
                {
                    Logger2Pipe.GetInstance().Write_WARN("date start= " + datStart, e,this);
                }
                try
                {
                    EDTEnd.DateTime = DateTime.Parse(datEnd);
                }
                catch (FormatException e)
                {
                    Logger2Pipe.GetInstance().Write_WARN("date end= " + datEnd, e, this);
                }
                catch (Exception e)
                {
                    Logger2Pipe.GetInstance().Write_WARN("date end= " + datEnd, e, this);
                }
            }
            else
            {
                //removing hour if included in a datetime with wrong operation.
                if (datStart.Length > 10)
                {
                    datStart = datStart.Substring(0, 10);
                }
                if (datEnd.Length > 10)
                {
                    datEnd = datEnd.Substring(0, 10);
                }
                EDTStart.Date = datStart;
                EDTEnd.Date = datEnd;
            }
            result.Start = EDTStart;
            result.Start.DateTime = EDTStart.DateTime;
            result.End = EDTEnd;
            result.End.DateTime = EDTEnd.DateTime;

            return result;
        }

        /// <summary>
        /// A date that cannot be parsed counts as having no hours, because TryParse then leaves
        /// DateTime.MinValue.
        /// </summary>
        private bool dateHasHours(string date)
        {
            DateTime dateTime;
            bool parsed = DateTime.TryParse(date, out dateTime);
            if (!parsed || (dateTime.Hour == 0 && dateTime.Minute == 0 && !date.Contains(":")))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only 410 is checked below; 404 is not treated as success.
        /// </summary>
        enum deleteErrorCodes
        {
            Resourcehasbeendeleted = 410,
            NotFound = 404,            
        }
        /// <summary>
        /// Delete event from online calendar
        /// </summary>
        /// <param name="calendarID">calendar ID</param>
        /// <param name="eventId">event id want to delete</param>
        /// <returns>true if event deleted otherwise false</returns>
        public bool Delete(string calendarID, string eventId)
        {
            Logger2Pipe.GetInstance().Write_TRACE("Delete("+ calendarID+eventId+")",this);
            if (string.IsNullOrEmpty(calendarID))
            {
                calendarID = "primary";
            }
            initServiceIfNotExist();
            try
            {
                HttpExceptionHandler exceptionHandler = new HttpExceptionHandler();
                EventsResource.DeleteRequest request = new EventsResource.DeleteRequest(service, calendarID, eventId);
                request.AddExceptionHandler(exceptionHandler);
                request.AddUnsuccessfulResponseHandler(exceptionHandler);
                var result = request.Execute();
                return true;
            }
            catch (Exception e)
            {
                //some time it report NotFound error even record exist because it deleted before
                string error = ((int)deleteErrorCodes.Resourcehasbeendeleted).ToString();
                if(e.Message.Contains(error))
                {
                    return true;
                }

                Logger2Pipe.GetInstance().Write_WARN("Delete",e, this);
            }
            return false;
        }

        /// <summary>
        /// Get the events of a calendar from a json file
        /// in the events folder (subfolders are not searched)
        /// </summary>
        /// <param name="calendarName">the name of the calendar (file name)</param>
        /// <returns>events as json data, or empty if no file was found</returns>
        public string GetEventsAsJsonFromFileByCalendarName(string calendarName)
        {
            DirectoryInfo d = new DirectoryInfo(new PathManager().GetGGCalendarEventsDicPath());
            try
            {
                // First throws when no file matches; that lands in the catch and gives "". The
                // match is an exact, case-sensitive name comparison.
                var file = d.GetFiles().First(f => Path.GetFileNameWithoutExtension(f.Name) == calendarName);
                if(file!=null)
                {
                    return File.ReadAllText(file.FullName);
                }                
            }
            catch(Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e,this);
            }
            return "";
        }

        /// <summary>
        /// Save the events of a calendar to a json file at default folder
        /// </summary>
        /// <param name="calendarName">the name of the calendar (file name)</param>
        /// <returns>true if the events has been save otherwise false</returns>
        public bool SaveEventsAsJsonToFileByCalendarName(string calendarName)
        {
            Logger2Pipe.GetInstance().Write_TRACE("SaveEventsAsJsonToFileByCalendarName(" + calendarName + ")", this);
            if (string.IsNullOrWhiteSpace(calendarName))
            {
                Logger2Pipe.GetInstance().Write_WARN("calendarName IsNullOrWhiteSpace", this);
                return false;
            }
            if(string.IsNullOrEmpty(this.lastSendedEventsAsJson.CalendarID)
                || string.IsNullOrEmpty(this.lastSendedEventsAsJson.EventsAsJson))
            {
                Logger2Pipe.GetInstance().Write_WARN("data to save empty", this);
                return false;
            }
            // The file name must equal the cached calendar id, not a display name, so events
            // cached under "primary" are saved only as "primary.json".
            if(calendarName!= this.lastSendedEventsAsJson.CalendarID)
            {
                Logger2Pipe.GetInstance().Write_WARN("different calendar id", this);
                return false;
            }

            string path = Path.Combine(new PathManager().GetGGCalendarEventsDicPath(), calendarName+".json");
            
            try
            {
                // Overwrites any existing file with the same name.
                File.WriteAllText(path, this.lastSendedEventsAsJson.EventsAsJson);
                return true;
            }
            catch (Exception e)
            {
                Logger2Pipe.GetInstance().Write_WARN(e,this);
                return false;
            }
        }
    }
}
