using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.UI;
using TaskScheduler;

namespace TorviRix
{
    /// <summary>
    /// A wrapper for the TaskScheduler-library
    /// </summary>
    public class ScheduleTask
    {
        /// <summary>
        /// Stays null when the constructor's ScheduledTasks call throws, so every instance member
        /// that uses it then throws NullReferenceException.
        /// </summary>
        ScheduledTasks st;
        string applicationPath;
        string taskName;
        string comment;

        /// <summary>
        /// True only when a job named taskName exists; an ArgumentException from OpenTask or a null
        /// result both count as not scheduled.
        /// </summary>
        public bool JobIsScheduled
        {
            get
            {
                Task task;
                try
                {
                    task = st.OpenTask(taskName);
                }
                catch (ArgumentException)
                {
                    return false;
                }

                if (task == null)
                {
                    return false;
                }

                task.Close();
                return true;
            }
        }

        /// <summary>
        /// The static version of JobIsScheduled
        /// </summary>
        /// <param name="taskName"></param>
        /// <returns></returns>
        public static bool StaticJobIsScheduled(string taskName)
        {
            Task task;
            try
            {
                // A fresh ScheduledTasks per call, disposed afterwards, so this works without an
                // instance; any exception, not only ArgumentException, yields false.
                using (ScheduledTasks scheduledTasks = new ScheduledTasks())
                {
                    task = scheduledTasks.OpenTask(taskName);
                }
            }
            catch
            {
                return false;
            }

            if (task == null)
            {
                return false;
            }

            task.Close();
            return true;
        }

        /// <summary>
        /// Allows removing a job from the scheduler without making an instance of the ScheduleTask-class. (Save processor power)
        /// </summary>
        /// <param name="taskName"></param>
        public static void RemoveJobFromScheduler(string taskName)
        {
            // Errors, including a job that does not exist, are swallowed, so a caller cannot tell
            // whether anything was deleted.
            try
            {
                ScheduledTasks scheduledTasks = new ScheduledTasks();
                scheduledTasks.DeleteTask(taskName);
            }
            catch { return; }
        }

        /// <summary>
        /// Deletes the job
        /// </summary>
        public void RemoveScheduleJob()
        {
            // Unlike the static RemoveJobFromScheduler, exceptions from DeleteTask reach the
            // caller here.
            st.DeleteTask(taskName);
        }

        /// <summary>
        ///Constructor
        /// </summary>
        /// <param name="applicationPath"></param>
        /// <param name="taskName"></param>
        /// <param name="comment"></param>
        public ScheduleTask(string applicationPath, string taskName, string comment)
        {
            this.applicationPath = applicationPath;
            this.taskName = taskName;
            this.comment = comment;
            // A failure here is swallowed and leaves st null; the object is still built and only
            // fails on later use.
            try
            {
                st = new ScheduledTasks();
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Gets a string containing information about the task.
        /// </summary>
        /// <returns></returns>
        public string GetTaskInfo()
        {
            Task task;
            try
            {
                task = st.OpenTask(taskName);
            }
            catch (ArgumentException)
            {
                return null;
            }
            // Only the first trigger is described; tasks created by this class hold exactly the
            // triggers passed to CreateTask.
            if (task == null || task.Triggers[0] == null)
            {
                return null;
            }
            string info = task.Triggers[0].ToString();
            task.Close();
            return info;
        }

        /// <summary>
        /// Retrieves the next time the task will be executed.
        /// </summary>
        /// <returns></returns>
        public DateTime? GetNextRunTime()
        {
            Task task;
            try
            {
                task = st.OpenTask(taskName);
            }
            catch (ArgumentException)
            {
                return null;
            }
            if (task == null)
            {
                return null;
            }
            try
            {
                // A logon job has no fixed schedule, so no next run time is reported for it.
                if (task.Triggers[0].GetType() == typeof(OnLogonTrigger))
                {
                    return null;
                }
                return task.NextRunTime;
            }
            finally
            {
                task.Close();
            }
        }

        /// <summary>
        /// Retrieves the most recent scheduled run-time of this job.
        /// </summary>
        /// <returns></returns>
        public DateTime? GetMostRecentRunTime()
        {
            Task task;
            try
            {
                task = st.OpenTask(taskName);
            }
            catch (ArgumentException)
            {
                return null;
            }
            if (task == null)
            {
                return null;
            }
            try
            {
                // As in GetNextRunTime, logon jobs report no recent run time.
                if (task.Triggers[0].GetType() == typeof(OnLogonTrigger))
                {
                    return null;
                }
                return task.GetMostRecentRunTime();
            }
            finally
            {
                task.Close();
            }
        }

        /// <summary>
        /// Will open the AppointmentController in your DevExpress Scheduler application with enough information to visualize this job.
        /// </summary>
        /// <param name="controller"></param>
        /// <returns></returns>
        public Appointment GetAppointment(AppointmentFormController controller)
        {
            // The controller is put into recurrence editing before the task is read, so each path
            // that returns null must call RemoveRecurrence to undo it.
            Appointment app = controller.PrepareToRecurrenceEdit();
            RecurrenceInfo ri = app.RecurrenceInfo;
            Task task;
            try
            {
                task = st.OpenTask(taskName);
            }
            catch (ArgumentException)
            {
                controller.RemoveRecurrence();
                return null;
            }
            if (task == null)
            {
                controller.RemoveRecurrence();
                return null;
            }

            // Exact type comparison: a subclass of DailyTrigger or WeeklyTrigger falls to the
            // final else and is treated as unsupported.
            if (task.Triggers[0].GetType() == typeof(DailyTrigger))
            {
                DailyTrigger trigger = task.Triggers[0] as DailyTrigger;
                if (trigger == null) return app;


                // The appointment starts at the next run, not at the original start, since that is
                // what the scheduler reports.
                app.Start = task.NextRunTime;
                ri.Start = task.NextRunTime;
                ri.Type = RecurrenceType.Daily;
                // DaysInterval 2 becomes Periodicity 2, every other day.
                ri.Periodicity = trigger.DaysInterval;
            }
            else if (task.Triggers[0].GetType() == typeof(WeeklyTrigger))
            {
                WeeklyTrigger trigger = task.Triggers[0] as WeeklyTrigger;
                if (trigger == null) return app;

                app.Start = task.NextRunTime;
                ri.Start = task.NextRunTime;
                ri.Type = RecurrenceType.Weekly;
                // WeeksInterval 2 becomes Periodicity 2, every second week.
                ri.Periodicity = trigger.WeeksInterval;
                ri.WeekDays = GetWeekDays(trigger.WeekDays);
            }
            else if (task.Triggers[0].GetType() == typeof(OnLogonTrigger))
            {
                task.Close();
                controller.RemoveRecurrence();
                return null;
            }
            else
            {
                task.Close();
                controller.RemoveRecurrence();
                return null;
            }
            task.Close();
            return app;
        }

        /// <summary>
        /// The same as CreateTask.
        /// </summary>
        /// <param name="appointment"></param>
        public void CreateTaskByAppointment(Appointment appointment)
        {
            CreateTaskByAppointment(appointment, true);
        }

        /// <summary>
        /// This function allows for an easy creation of a Task-Scheduler-job by providing a Appointment-object.
        /// </summary>
        /// <param name="appointment">The appointment that will be used to create a job.
        /// Only the RecurrenceType, StartTime and RecurrenceInfo are used.</param>
        /// <param name="dontStartIfOnBatteries"></param>
        public void CreateTaskByAppointment(Appointment appointment, bool dontStartIfOnBatteries)
        {
            List<Trigger> triggers = new List<Trigger>();
            // Fallback for recurrence types other than Daily and Weekly: once a day at 00:00 with
            // the default interval.
            Trigger trigger = new DailyTrigger(0, 0);
            switch (appointment.RecurrenceInfo.Type)
            {
                case RecurrenceType.Daily:
                    // A daily recurrence limited to work days has no daily-trigger equivalent, so
                    // it becomes a weekly trigger on Monday to Friday every week.
                    if (appointment.RecurrenceInfo.WeekDays == WeekDays.WorkDays)
                    {
                        WeeklyTrigger t = new WeeklyTrigger((Int16)(appointment.Start.Hour), (Int16)(appointment.Start.Minute), DaysOfTheWeek.Monday | DaysOfTheWeek.Tuesday | DaysOfTheWeek.Wednesday | DaysOfTheWeek.Thursday | DaysOfTheWeek.Friday);
                        t.WeeksInterval = 1;
                        trigger = t;
                    }
                    else
                    {
                        DailyTrigger t = new DailyTrigger((Int16)(appointment.Start.Hour), (Int16)(appointment.Start.Minute));
                        // Periodicity is narrowed to Int16; a value above 32767 would wrap.
                        t.DaysInterval = (Int16)appointment.RecurrenceInfo.Periodicity;
                        trigger = t;
                    }
                    break;
                case RecurrenceType.Weekly:
                    {
                        WeeklyTrigger t = new WeeklyTrigger((Int16)(appointment.Start.Hour), (Int16)(appointment.Start.Minute), GetDaysOfTheWeek(appointment.RecurrenceInfo.WeekDays));
                        // Periodicity 2 here means every second week on the chosen days.
                        t.WeeksInterval = (Int16)appointment.RecurrenceInfo.Periodicity;
                        trigger = t;
                    }
                    break;
            }
            TaskFlags? flags = null;
            if (dontStartIfOnBatteries)
            {
                flags = TaskFlags.DontStartIfOnBatteries;
            }

            triggers.Add(trigger);

            // A failure while creating or saving reaches the caller from CreateTask.
            CreateTask(triggers, flags); //This creates an actual task
        }

        /// <summary>
        /// Creates a new Task based on the given input
        /// </summary>
        /// <param name="trigger"></param>
        public void CreateTask(Trigger trigger)
        {
            CreateTask(trigger, null);
        }

        /// <summary>
        /// Creates a new Task based on the given input
        /// </summary>
        /// <param name="trigger"></param>
        /// <param name="taskFlags"></param>
        public void CreateTask(Trigger trigger, TaskFlags? taskFlags)
        {
            List<Trigger> triggers = new List<Trigger>();
            triggers.Add(trigger);
            CreateTask(triggers, taskFlags);
        }

        /// <summary>
        /// Creates a new Task based on the given input
        /// </summary>
        /// <param name="triggers"></param>
        /// <param name="taskFlags"></param>
        public void CreateTask(List<Trigger> triggers, TaskFlags? taskFlags)
        {
            Task t;
            try
            {
                // CreateTask throws ArgumentException when the name already exists; the existing
                // job is then opened and overwritten, so a second call replaces rather than
                // duplicates.
                t = st.CreateTask(taskName);
            }
            catch (ArgumentException)
            {
                t = st.OpenTask(taskName);
            }
            try
            {
                t.ApplicationName = applicationPath;
                // Assigned rather than OR-ed, so flags left on an existing job are dropped;
                // optional flags are added on top.
                t.Flags = TaskFlags.RunOnlyIfLoggedOn;
                if (taskFlags.HasValue)
                {
                    t.Flags |= taskFlags.Value;
                }
                // A null password goes with RunOnlyIfLoggedOn: the job runs only in the current
                // user's session.
                t.SetAccountInformation(Environment.UserName, null);
                t.IdleWaitMinutes = 0;
                t.Priority = System.Diagnostics.ProcessPriorityClass.Normal;
                if (comment != null)
                {
                    // The comment is passed to the application as its command-line parameters, not
                    // stored as a task comment.
                    t.Parameters = comment;
                }
                // Old triggers are removed first so a reused job keeps only the new schedule.
                t.Triggers.Clear();
                foreach (Trigger trigger in triggers)
                {
                    t.Triggers.Add(trigger);
                }
                t.Save();
            }
            finally
            {
                // An exception from any step above reaches the caller once the job is closed.
                t.Close();
            }
        }

        /// <summary>
        /// Returns the calculated months of the year based on the frequence-number, starting from the current month.
        /// (I.E. if the periodicity is 3 (= every quarter) and the current month is March it will return a MonthsOfTheYear.March | MonthsOfTheYear.June | MonthsOfTheYear.September | MonthsOfTheYear.December
        /// </summary>
        /// <param name="periodicity"></param>
        /// <returns></returns>
        public MonthsOfTheYear GetMonthsByPeriodicity(int periodicity)
        {
            MonthsOfTheYear returnValue = 0;

            // Depends on the current date, so the result changes from month to month for the same
            // periodicity.
            var month = DateTime.Now.Month;

            int passedMonths = periodicity;
            // Twelve passes cover one year. Example, periodicity 4 in February: February, June and
            // October are set; month 14 wraps to 2 but is never added again.
            for (var i = 0; i < 12; i++)
            {
                // passedMonths starts equal to periodicity so the current month is always included
                // first.
                if (passedMonths >= periodicity)
                {
                    returnValue |= GetMonthOfTheYear(month);

                    // Month jumps ahead by a whole period at once while passedMonths counts the
                    // same period, keeping the two in step.
                    month += periodicity;
                    passedMonths = 0;
                }
                if (month > 12)
                {
                    month -= 12;
                }
                passedMonths++;
            }

            return returnValue;
        }

        /// <summary>
        /// Uses the given number to calculate it's MonthsOfTheYear-equivalent value
        /// </summary>
        /// <param name="month">1-12</param>
        /// <returns>Converted MonthsOfTheYear-value</returns>
        public MonthsOfTheYear GetMonthOfTheYear(int month)
        {
            switch (month)
            {
                case 1:
                    return MonthsOfTheYear.January;
                case 2:
                    return MonthsOfTheYear.February;
                case 3:
                    return MonthsOfTheYear.March;
                case 4:
                    return MonthsOfTheYear.April;
                case 5:
                    return MonthsOfTheYear.May;
                case 6:
                    return MonthsOfTheYear.June;
                case 7:
                    return MonthsOfTheYear.July;
                case 8:
                    return MonthsOfTheYear.August;
                case 9:
                    return MonthsOfTheYear.September;
                case 10:
                    return MonthsOfTheYear.October;
                case 11:
                    return MonthsOfTheYear.November;
                case 12:
                    return MonthsOfTheYear.December;
            }
            // Any value outside 1 to 12, including 0, maps to January rather than failing.
            return MonthsOfTheYear.January;
        }

        /// <summary>
        /// Converts a WeekDays value to a TaskScheduler.DaysOfTheWeek-value
        /// </summary>
        /// <param name="weekDays">Source</param>
        /// <returns>Parsed value</returns>
        public DaysOfTheWeek GetDaysOfTheWeek(WeekDays weekDays)
        {
            // Each WeekDays flag is tested separately because the two enums do not share bit
            // values; an empty set gives 0, a trigger with no days.
            DaysOfTheWeek returnValue = 0;

            if ((weekDays & WeekDays.Monday) == WeekDays.Monday)
            {
                returnValue |= DaysOfTheWeek.Monday;
            }
            if ((weekDays & WeekDays.Tuesday) == WeekDays.Tuesday)
            {
                returnValue |= DaysOfTheWeek.Tuesday;
            }
            if ((weekDays & WeekDays.Wednesday) == WeekDays.Wednesday)
            {
                returnValue |= DaysOfTheWeek.Wednesday;
            }
            if ((weekDays & WeekDays.Thursday) == WeekDays.Thursday)
            {
                returnValue |= DaysOfTheWeek.Thursday;
            }
            if ((weekDays & WeekDays.Friday) == WeekDays.Friday)
            {
                returnValue |= DaysOfTheWeek.Friday;
            }
            if ((weekDays & WeekDays.Saturday) == WeekDays.Saturday)
            {
                returnValue |= DaysOfTheWeek.Saturday;
            }
            if ((weekDays & WeekDays.Sunday) == WeekDays.Sunday)
            {
                returnValue |= DaysOfTheWeek.Sunday;
            }
            return returnValue;
        }

        /// <summary>
        ///  Converts a TaskScheduler.DaysOfTheWeek to a WeekDays value
        /// </summary>
        /// <param name="weekDays"></param>
        /// <returns></returns>
        public WeekDays GetWeekDays(DaysOfTheWeek weekDays)
        {
            // The reverse mapping, one flag at a time.
            WeekDays returnValue = 0;
            if ((weekDays & DaysOfTheWeek.Monday) == DaysOfTheWeek.Monday)
            {
                returnValue |= WeekDays.Monday;
            }
            if ((weekDays & DaysOfTheWeek.Tuesday) == DaysOfTheWeek.Tuesday)
            {
                returnValue |= WeekDays.Tuesday;
            }
            if ((weekDays & DaysOfTheWeek.Wednesday) == DaysOfTheWeek.Wednesday)
            {
                returnValue |= WeekDays.Wednesday;
            }
            if ((weekDays & DaysOfTheWeek.Thursday) == DaysOfTheWeek.Thursday)
            {
                returnValue |= WeekDays.Thursday;
            }
            if ((weekDays & DaysOfTheWeek.Friday) == DaysOfTheWeek.Friday)
            {
                returnValue |= WeekDays.Friday;
            }
            if ((weekDays & DaysOfTheWeek.Saturday) == DaysOfTheWeek.Saturday)
            {
                returnValue |= WeekDays.Saturday;
            }
            if ((weekDays & DaysOfTheWeek.Sunday) == DaysOfTheWeek.Sunday)
            {
                returnValue |= WeekDays.Sunday;
            }
            return returnValue;
        }

        /// <summary>
        /// Creates a non-recurrent task that starts on-logon
        /// </summary>
        public void CreateLogonTask()
        {
            CreateLogonTask(false);
        }

        public void CreateLogonTask(bool dontStartOnBatteries)
        {
            // The parameterless overload passes false, so logon jobs run on battery unless asked
            // otherwise; CreateTaskByAppointment defaults to the opposite.
            OnLogonTrigger trigger = new OnLogonTrigger();
            if (dontStartOnBatteries)
            {
                CreateTask(trigger, TaskFlags.DontStartIfOnBatteries);
            }
            else
            {
                CreateTask(trigger);
            }
        }
    }
}
