/*
 * Holds a recurrence type and a time as two public fields.
 */
using System;
using DevExpress.XtraScheduler;

namespace TorviRix
{
    class TaskInfo
    {
        public RecurrenceType recurrenceType;
        public DateTime time;
    }
}
