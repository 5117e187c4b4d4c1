/*
 * Creates or removes a scheduled job from the command line through ScheduleTask, then prints what
 * the scheduler reports. When the second argument is "remove", the job named by the first is
 * removed. Otherwise the second argument is the application, the third a start time today, and the
 * fourth the kind of trigger. Any value other than logon or weekly makes a daily task.
 */
using System;
using System.Globalization;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.UI;
using TorviRix;

namespace SchedulerExample
{
    /// <summary>
    /// Does a host app's part: SchedulerExample JOBNAME APPLICATION HH:MM daily|weekly|logon,
    /// or SchedulerExample JOBNAME remove
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length > 1 && args[1] == "remove")
            {
                ScheduleTask.RemoveJobFromScheduler(args[0]);
                Console.WriteLine("JobIsScheduled: " + ScheduleTask.StaticJobIsScheduled(args[0]));
                return;
            }

            ScheduleTask task = new ScheduleTask(args[1], args[0], null);
            // The format "hh\\:mm" needs two-digit hours and minutes with a literal colon, so
            // "07:30" gives today at 7:30, while "7:30" fails to parse and throws.
            DateTime start = DateTime.Today.Add(TimeSpan.ParseExact(args[2], "hh\\:mm", CultureInfo.InvariantCulture));
            switch (args[3])
            {
                case "logon":
                    task.CreateLogonTask();
                    break;
                case "weekly":
                    Appointment weekly = new Appointment { Start = start, RecurrenceInfo = new RecurrenceInfo { Type = RecurrenceType.Weekly } };
                    // The flag value is 1 shifted by the start's DayOfWeek, so Sunday (0) gives 1
                    // and Wednesday (3) gives 8.
                    weekly.RecurrenceInfo.WeekDays = (WeekDays)(1 << (int)start.DayOfWeek);
                    task.CreateTaskByAppointment(weekly);
                    break;
                default:
                    task.CreateTaskByAppointment(new Appointment { Start = start, RecurrenceInfo = new RecurrenceInfo { Type = RecurrenceType.Daily } });
                    break;
            }

            Console.WriteLine("JobIsScheduled: " + task.JobIsScheduled);
            Console.WriteLine("GetTaskInfo: " + task.GetTaskInfo());
            Console.WriteLine("GetNextRunTime: " + task.GetNextRunTime());
            Appointment app = task.GetAppointment(new AppointmentFormController(new Appointment()));
            Console.WriteLine(app == null ? "GetAppointment: none"
                : "GetAppointment: " + app.RecurrenceInfo.Type + " from " + app.Start + ", every " + app.RecurrenceInfo.Periodicity
                  + ", days " + app.RecurrenceInfo.WeekDays);
        }
    }
}
