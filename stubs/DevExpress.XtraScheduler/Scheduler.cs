// Stand-in for the DevExpress XtraScheduler library (not served by any registry): only the
// members that TorviRix's ScheduleTask and TaskInfo use, written from those callers.
using System;

namespace DevExpress.XtraScheduler
{
    public enum RecurrenceType
    {
        Daily,
        Weekly,
        Monthly,
        Yearly,
        Minutely,
        Hourly
    }

    [Flags]
    public enum WeekDays
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        WorkDays = Monday | Tuesday | Wednesday | Thursday | Friday
    }

    /// <summary>
    /// How an appointment repeats: its type, start, every how many days or weeks, on which days.
    /// </summary>
    public class RecurrenceInfo
    {
        public RecurrenceType Type { get; set; }
        public DateTime Start { get; set; }
        public int Periodicity { get; set; }
        public WeekDays WeekDays { get; set; }

        public RecurrenceInfo()
        {
            Periodicity = 1;
        }
    }

    public class Appointment
    {
        public DateTime Start { get; set; }
        public RecurrenceInfo RecurrenceInfo { get; set; }
    }
}

namespace DevExpress.XtraScheduler.UI
{
    /// <summary>
    /// Edits one appointment, as the appointment form does.
    /// </summary>
    public class AppointmentFormController
    {
        readonly Appointment appointment;

        public AppointmentFormController(Appointment appointment)
        {
            this.appointment = appointment;
        }

        /// <summary>
        /// Makes the edited appointment recurring and hands it out for editing.
        /// </summary>
        public Appointment PrepareToRecurrenceEdit()
        {
            if (appointment.RecurrenceInfo == null)
            {
                appointment.RecurrenceInfo = new RecurrenceInfo { Start = appointment.Start };
            }
            return appointment;
        }

        public void RemoveRecurrence()
        {
            appointment.RecurrenceInfo = null;
        }
    }
}
