/*
 * Exercises ScheduleTask against a scheduler: jobs are created from calendar appointments or at
 * logon, then described as text, queried for run times, read back as appointments and removed.
 * Every test uses one fixed job name; SetUp builds a fresh ScheduleTask for it and TearDown
 * removes the job by name, so each test starts with no such job. Appointment builds a recurring
 * appointment starting at 07:30 today, and Reopen asks the task to rebuild one through a form
 * controller over a blank appointment. The last tests check the conversions between the two sides'
 * month and weekday flags.
 */
using System;
using DevExpress.XtraScheduler;
using DevExpress.XtraScheduler.UI;
using NUnit.Framework;
using TaskScheduler;
using TorviRix;

namespace Tests
{
    [TestFixture]
    public class TorviRixTests
    {
        const string JobName = "TorviRixTestJob";
        ScheduleTask task;

        [SetUp]
        public void CreateScheduleTask()
        {
            task = new ScheduleTask("/usr/bin/backup", JobName, "--all");
        }

        [TearDown]
        public void RemoveJob()
        {
            // This also runs after tests that never created the job; removing an absent job is
            // expected not to throw.
            ScheduleTask.RemoveJobFromScheduler(JobName);
        }

        static Appointment Appointment(RecurrenceType type, int periodicity, WeekDays days)
        {
            return new Appointment
            {
                Start = DateTime.Today.AddHours(7).AddMinutes(30),
                RecurrenceInfo = new RecurrenceInfo { Type = type, Periodicity = periodicity, WeekDays = days }
            };
        }

        static Appointment Reopen(ScheduleTask task)
        {
            return task.GetAppointment(new AppointmentFormController(new Appointment()));
        }

        [Test]
        public void DailyJobCreatedDescribedReopenedAndRemoved()
        {
            task.CreateTaskByAppointment(Appointment(RecurrenceType.Daily, 1, 0));

            Assert.IsTrue(task.JobIsScheduled);
            Assert.AreEqual("At 07:30 every day", task.GetTaskInfo());
            DateTime next = task.GetNextRunTime().Value;
            // The next run must fall within the coming day, at 07:30.
            Assert.That(next, Is.GreaterThan(DateTime.Now).And.LessThanOrEqualTo(DateTime.Now.AddDays(1)));
            Assert.AreEqual(new TimeSpan(7, 30, 0), next.TimeOfDay);
            // A daily job that never ran reports DateTime.MinValue here, whereas the logon job
            // below reports null.
            Assert.AreEqual(DateTime.MinValue, task.GetMostRecentRunTime());
            Appointment app = Reopen(task);
            Assert.AreEqual(RecurrenceType.Daily, app.RecurrenceInfo.Type);
            // The reopened appointment starts at the job's next run time.
            Assert.AreEqual(next, app.Start);

            task.RemoveScheduleJob();
            Assert.IsFalse(task.JobIsScheduled);
            // After removal no description is returned.
            Assert.IsNull(task.GetTaskInfo());
        }

        [Test]
        public void DailyPeriodicityTwoKeepsItsInterval()
        {
            task.CreateTaskByAppointment(Appointment(RecurrenceType.Daily, 2, 0));
            Assert.AreEqual("At 07:30 every 2 days", task.GetTaskInfo());
            Assert.AreEqual(2, Reopen(task).RecurrenceInfo.Periodicity);
        }

        [Test]
        public void WorkDayDailyBecomesWeeklyMondayToFriday()
        {
            // Work days turn the job weekly, and the periodicity of 3 is not carried into the
            // description, which says every week.
            task.CreateTaskByAppointment(Appointment(RecurrenceType.Daily, 3, WeekDays.WorkDays));
            Assert.AreEqual("At 07:30 every Monday, Tuesday, Wednesday, Thursday, Friday of every week", task.GetTaskInfo());
            Appointment app = Reopen(task);
            Assert.AreEqual(RecurrenceType.Weekly, app.RecurrenceInfo.Type);
            Assert.AreEqual(WeekDays.WorkDays, app.RecurrenceInfo.WeekDays);
        }

        [Test]
        public void WeeklyAppointmentKeepsItsWeekDaysAndReplacesTheFirstJob()
        {
            task.CreateTaskByAppointment(Appointment(RecurrenceType.Daily, 1, 0));
            // Creating again under the same name replaces the daily job rather than adding a
            // second one.
            task.CreateTaskByAppointment(Appointment(RecurrenceType.Weekly, 2, WeekDays.Monday | WeekDays.Thursday));

            Assert.AreEqual("At 07:30 every Monday, Thursday of every 2 weeks", task.GetTaskInfo());
            Appointment app = Reopen(task);
            Assert.AreEqual(RecurrenceType.Weekly, app.RecurrenceInfo.Type);
            Assert.AreEqual(WeekDays.Monday | WeekDays.Thursday, app.RecurrenceInfo.WeekDays);
            Assert.AreEqual(2, app.RecurrenceInfo.Periodicity);
            // The start moves to a run day, so it is a Monday or Thursday.
            Assert.That(app.Start.DayOfWeek, Is.EqualTo(DayOfWeek.Monday).Or.EqualTo(DayOfWeek.Thursday));
        }

        [Test]
        public void LogonJobHasNoRunTimesAndNoAppointment()
        {
            // A logon job has no clock schedule, so it has no run times and no appointment.
            task.CreateLogonTask(true);
            Assert.IsTrue(ScheduleTask.StaticJobIsScheduled(JobName));
            Assert.AreEqual("Run at user logon", task.GetTaskInfo());
            Assert.IsNull(task.GetNextRunTime());
            Assert.IsNull(task.GetMostRecentRunTime());
            Assert.IsNull(Reopen(task));
        }

        [Test]
        public void MissingJobGivesNullsAndRemovesTheRecurrence()
        {
            Appointment edited = new Appointment();
            // With no job, GetAppointment also clears the recurrence of the appointment being
            // edited.
            Assert.IsNull(task.GetAppointment(new AppointmentFormController(edited)));
            Assert.IsNull(edited.RecurrenceInfo);
            Assert.IsNull(task.GetNextRunTime());
            Assert.IsNull(task.GetMostRecentRunTime());
            Assert.IsFalse(ScheduleTask.StaticJobIsScheduled(JobName));
            Assert.DoesNotThrow(() => ScheduleTask.RemoveJobFromScheduler(JobName));
        }

        [Test]
        public void StaticRemoveJobFromScheduler()
        {
            task.CreateLogonTask();
            ScheduleTask.RemoveJobFromScheduler(JobName);
            Assert.IsFalse(ScheduleTask.StaticJobIsScheduled(JobName));
        }

        [Test]
        public void MonthsByPeriodicityStartAtTheCurrentMonth()
        {
            int month = DateTime.Now.Month;
            // Maps an offset i to a month number counted from the current month, wrapping past
            // December: in November (11) with i = 3, (10 + 3) % 12 + 1 gives 2, February.
            Func<int, MonthsOfTheYear> m = i => task.GetMonthOfTheYear((month - 1 + i) % 12 + 1);
            Assert.AreEqual((MonthsOfTheYear)0xFFF, task.GetMonthsByPeriodicity(1));
            // Periodicity 3 expects the current month and every third one after it, four in all; 4
            // gives three months and 12 only the current one.
            Assert.AreEqual(m(0) | m(3) | m(6) | m(9), task.GetMonthsByPeriodicity(3));
            Assert.AreEqual(m(0) | m(4) | m(8), task.GetMonthsByPeriodicity(4));
            Assert.AreEqual(m(0), task.GetMonthsByPeriodicity(12));
            // Month 0 is expected to map to January.
            Assert.AreEqual(MonthsOfTheYear.January, task.GetMonthOfTheYear(0));
        }

        [Test]
        public void WeekDaysConvertBothWays()
        {
            DaysOfTheWeek workDays = DaysOfTheWeek.Monday | DaysOfTheWeek.Tuesday | DaysOfTheWeek.Wednesday | DaysOfTheWeek.Thursday | DaysOfTheWeek.Friday;
            Assert.AreEqual(workDays, task.GetDaysOfTheWeek(WeekDays.WorkDays));
            Assert.AreEqual(DaysOfTheWeek.Sunday | DaysOfTheWeek.Saturday, task.GetDaysOfTheWeek(WeekDays.Sunday | WeekDays.Saturday));
            // An empty weekday set maps to an empty DaysOfTheWeek.
            Assert.AreEqual((DaysOfTheWeek)0, task.GetDaysOfTheWeek(0));
            Assert.AreEqual(WeekDays.WorkDays, task.GetWeekDays(workDays));
            Assert.AreEqual(WeekDays.Sunday | WeekDays.Saturday, task.GetWeekDays(DaysOfTheWeek.Sunday | DaysOfTheWeek.Saturday));
        }
    }
}
