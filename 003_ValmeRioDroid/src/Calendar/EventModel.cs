/*
 * Plain data holder for one calendar event row read by CalendarChecker: the provider id, calendar
 * name, title, location text, and start and end times in epoch milliseconds.
 */
namespace ValmeRio.Droid.Calendar
{
    public class EventModel
    {
        public int Id { get; set; }

        public string Calendar { get; set; }

        public string Title { get; set; }

        public string Location { get; set; }

        public long StartTime { get; set; }

        public long EndTime { get; set; }


        public EventModel(int id, string calendar, string title, string location, long startTime, long endTime)
        {
            Id = id;
            Calendar = calendar;
            Title = title;
            Location = location;
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
