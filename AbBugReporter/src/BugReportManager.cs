using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AbBugReporter
{
    /// <summary>
    /// Shows the user a bug report: the exception and the log lines leading to it. Nothing is sent.
    /// </summary>
    public class BugReportManager
    {
        public List<string> LogLinesToAdd { get; set; }

        public BugReportManager()
        {
            LogLinesToAdd = new List<string>();
        }

        public void Show(Exception ex)
        {
            string report = ex + Environment.NewLine + Environment.NewLine
                + string.Join(Environment.NewLine, LogLinesToAdd);
            MessageBox.Show(report, "Bug report", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
