// Stand-in for the Task Scheduler library (namespace TaskScheduler) that drives the Windows Task
// Scheduler service, which these machines lack: only the members TorviRix's ScheduleTask
// uses, written from that caller. Tasks are kept as files (see ScheduledTasks) and never run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TaskScheduler
{
    [Flags]
    public enum DaysOfTheWeek : short
    {
        Sunday = 0x1,
        Monday = 0x2,
        Tuesday = 0x4,
        Wednesday = 0x8,
        Thursday = 0x10,
        Friday = 0x20,
        Saturday = 0x40
    }

    [Flags]
    public enum MonthsOfTheYear : short
    {
        January = 0x1,
        February = 0x2,
        March = 0x4,
        April = 0x8,
        May = 0x10,
        June = 0x20,
        July = 0x40,
        August = 0x80,
        September = 0x100,
        October = 0x200,
        November = 0x400,
        December = 0x800
    }

    /// <summary>
    /// When a task starts. A trigger begins on the day it is made.
    /// </summary>
    public abstract class Trigger
    {
        public short StartHour { get; protected set; }
        public short StartMinute { get; protected set; }
        public DateTime BeginDate { get; set; }

        protected Trigger(short hour, short minutes)
        {
            StartHour = hour;
            StartMinute = minutes;
            BeginDate = DateTime.Today;
        }

        /// <summary>
        /// The first start after now, or DateTime.MinValue when the trigger has none.
        /// </summary>
        public abstract DateTime NextRunTime(DateTime now);

        protected string TimeText
        {
            get { return string.Format("At {0:00}:{1:00}", StartHour, StartMinute); }
        }
    }

    public class DailyTrigger : Trigger
    {
        public short DaysInterval { get; set; }

        public DailyTrigger(short hour, short minutes) : base(hour, minutes)
        {
            DaysInterval = 1;
        }

        public override DateTime NextRunTime(DateTime now)
        {
            DateTime run = BeginDate.Date.AddHours(StartHour).AddMinutes(StartMinute);
            while (run <= now)
            {
                run = run.AddDays(Math.Max((short)1, DaysInterval));
            }
            return run;
        }

        public override string ToString()
        {
            return TimeText + (DaysInterval > 1 ? " every " + DaysInterval + " days" : " every day");
        }
    }

    public class WeeklyTrigger : Trigger
    {
        public short WeeksInterval { get; set; }
        public DaysOfTheWeek WeekDays { get; set; }

        public WeeklyTrigger(short hour, short minutes, DaysOfTheWeek daysOfTheWeek) : base(hour, minutes)
        {
            WeekDays = daysOfTheWeek;
            WeeksInterval = 1;
        }

        public override DateTime NextRunTime(DateTime now)
        {
            int interval = Math.Max((short)1, WeeksInterval);
            DateTime firstWeek = BeginDate.Date.AddDays(-(int)BeginDate.DayOfWeek);
            for (int day = 0; WeekDays != 0 && day <= 7 * (interval + 1); day++)
            {
                DateTime run = now.Date.AddDays(day).AddHours(StartHour).AddMinutes(StartMinute);
                int week = (int)(run.Date - firstWeek).TotalDays / 7;
                if (run > now && run.Date >= BeginDate.Date && week % interval == 0
                    && (WeekDays & (DaysOfTheWeek)(1 << (int)run.DayOfWeek)) != 0)
                {
                    return run;
                }
            }
            return DateTime.MinValue;
        }

        public override string ToString()
        {
            string days = string.Join(", ", Enum.GetValues(typeof(DaysOfTheWeek)).Cast<DaysOfTheWeek>()
                .Where(d => (WeekDays & d) != 0));
            return TimeText + " every " + days + (WeeksInterval > 1 ? " of every " + WeeksInterval + " weeks" : " of every week");
        }
    }

    public class OnLogonTrigger : Trigger
    {
        public OnLogonTrigger() : base(0, 0)
        {
        }

        public override DateTime NextRunTime(DateTime now)
        {
            return DateTime.MinValue;
        }

        public override string ToString()
        {
            return "Run at user logon";
        }
    }
}
