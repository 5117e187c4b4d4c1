// Stand-in for the Task Scheduler library's ScheduledTasks and Task (see Triggers.cs). Each task
// is a text file "name.job" in the Tasks folder under LocalAppData; nothing runs the tasks.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace TaskScheduler
{
    [Flags]
    public enum TaskFlags
    {
        Interactive = 0x1,
        DeleteWhenDone = 0x2,
        Disabled = 0x4,
        StartOnlyIfIdle = 0x10,
        KillOnIdleEnd = 0x20,
        DontStartIfOnBatteries = 0x40,
        KillIfGoingOnBatteries = 0x80,
        RunOnlyIfDocked = 0x100,
        Hidden = 0x200,
        RunIfConnectedToInternet = 0x400,
        RestartOnIdleResume = 0x800,
        SystemRequired = 0x1000,
        RunOnlyIfLoggedOn = 0x2000
    }

    /// <summary>
    /// The scheduled tasks of this machine.
    /// </summary>
    public class ScheduledTasks : IDisposable
    {
        readonly string folder;

        public ScheduledTasks()
        {
            folder = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData")
                ?? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Tasks");
            Directory.CreateDirectory(folder);
        }

        string PathOf(string name)
        {
            return Path.Combine(folder, name + ".job");
        }

        /// <summary>
        /// A new task, kept once it is saved. Throws ArgumentException when the name exists.
        /// </summary>
        public Task CreateTask(string name)
        {
            if (File.Exists(PathOf(name)))
            {
                throw new ArgumentException("A task named " + name + " exists already.", "name");
            }
            return new Task(PathOf(name));
        }

        /// <summary>
        /// The saved task of that name, or null.
        /// </summary>
        public Task OpenTask(string name)
        {
            return File.Exists(PathOf(name)) ? Task.Load(PathOf(name)) : null;
        }

        public void DeleteTask(string name)
        {
            File.Delete(PathOf(name));
        }

        /// <summary>
        /// Nothing to release: the tasks live in their files.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class Task
    {
        readonly string path;

        public string ApplicationName { get; set; }
        public string Parameters { get; set; }
        public TaskFlags Flags { get; set; }
        public ProcessPriorityClass Priority { get; set; }
        public short IdleWaitMinutes { get; set; }
        public string AccountName { get; private set; }
        public List<Trigger> Triggers { get; private set; }

        internal Task(string path)
        {
            this.path = path;
            Triggers = new List<Trigger>();
            Priority = ProcessPriorityClass.Normal;
        }

        public void SetAccountInformation(string accountName, string password)
        {
            // The password is ignored in this stub. The library passes it, together with the
            // account, to the Task Scheduler service.
            AccountName = accountName;
        }

        /// <summary>
        /// The next start by the first trigger, DateTime.MinValue when there is none.
        /// </summary>
        public DateTime NextRunTime
        {
            get { return Triggers.Count == 0 ? DateTime.MinValue : Triggers[0].NextRunTime(DateTime.Now); }
        }

        /// <summary>
        /// DateTime.MinValue: nothing runs the tasks here, so no task has ever run.
        /// </summary>
        public DateTime GetMostRecentRunTime()
        {
            return DateTime.MinValue;
        }

        public void Save()
        {
            List<string> lines = new List<string>
            {
                "ApplicationName=" + ApplicationName,
                "Parameters=" + Parameters,
                "Flags=" + (int)Flags,
                "Priority=" + Priority,
                "IdleWaitMinutes=" + IdleWaitMinutes,
                "AccountName=" + AccountName
            };
            foreach (Trigger trigger in Triggers)
            {
                string begin = trigger.BeginDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                string time = trigger.StartHour + "|" + trigger.StartMinute + "|" + begin;
                DailyTrigger daily = trigger as DailyTrigger;
                WeeklyTrigger weekly = trigger as WeeklyTrigger;
                if (daily != null)
                    lines.Add("Trigger=Daily|" + time + "|" + daily.DaysInterval);
                else if (weekly != null)
                    lines.Add("Trigger=Weekly|" + time + "|" + weekly.WeeksInterval + "|" + (short)weekly.WeekDays);
                else
                    lines.Add("Trigger=Logon");
            }
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Nothing to release: the task lives in its file.
        /// </summary>
        public void Close()
        {
        }

        internal static Task Load(string path)
        {
            Task task = new Task(path);
            foreach (string line in File.ReadAllLines(path))
            {
                string key = line.Substring(0, line.IndexOf('='));
                string value = line.Substring(key.Length + 1);
                string[] t = value.Split('|');
                switch (key)
                {
                    case "ApplicationName": task.ApplicationName = value; break;
                    case "Parameters": task.Parameters = value; break;
                    case "Flags": task.Flags = (TaskFlags)int.Parse(value); break;
                    case "Priority": task.Priority = (ProcessPriorityClass)Enum.Parse(typeof(ProcessPriorityClass), value); break;
                    case "IdleWaitMinutes": task.IdleWaitMinutes = short.Parse(value); break;
                    case "AccountName": task.AccountName = value; break;
                    case "Trigger":
                        Trigger trigger;
                        if (t[0] == "Daily")
                            trigger = new DailyTrigger(short.Parse(t[1]), short.Parse(t[2])) { DaysInterval = short.Parse(t[4]) };
                        else if (t[0] == "Weekly")
                            trigger = new WeeklyTrigger(short.Parse(t[1]), short.Parse(t[2]), (DaysOfTheWeek)short.Parse(t[5])) { WeeksInterval = short.Parse(t[4]) };
                        else
                            trigger = new OnLogonTrigger();
                        if (t.Length > 3)
                            trigger.BeginDate = DateTime.ParseExact(t[3], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                        task.Triggers.Add(trigger);
                        break;
                }
            }
            return task;
        }
    }
}
