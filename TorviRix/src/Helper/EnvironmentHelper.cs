/*
 * Builds a table pairing five ProcessPriorityClass values, High through Idle, with text that the
 * given LanguageInfo returns for matching entry keys, one row each.
 */
using System;
using AbFlexTrans;
using System.Data;
using System.Diagnostics;

namespace TorviRix.Helper
{
    class EnvironmentHelper
    {

        public static DataTable GetPrioritiesForComboBox(LanguageInfo language)
        {
            DataTable tbl = new DataTable();
            // The column is typed as the enum, so a bound selection yields a ProcessPriorityClass
            // value rather than an int or string.
            tbl.Columns.Add(new DataColumn("Priority", typeof (ProcessPriorityClass)));
            tbl.Columns.Add(new DataColumn("LocalizedName", typeof (String)));


            // Rows are added in descending priority, which is the order they appear in when the
            // table is bound; RealTime is not included.
            tbl.Rows.Add(new object[]
            {
                ProcessPriorityClass.High,
                language.GetEntry("TorteTro.TorviRix.Priorities.High")
            });
            tbl.Rows.Add(new object[]
            {
                ProcessPriorityClass.AboveNormal,
                language.GetEntry("TorteTro.TorviRix.Priorities.AboveNormal")
            });
            tbl.Rows.Add(new object[]
            {
                ProcessPriorityClass.Normal,
                language.GetEntry("TorteTro.TorviRix.Priorities.Normal")
            });
            tbl.Rows.Add(new object[]
            {
                ProcessPriorityClass.BelowNormal,
                language.GetEntry("TorteTro.TorviRix.Priorities.BelowNormal")
            });
            tbl.Rows.Add(new object[]
            {
                ProcessPriorityClass.Idle,
                language.GetEntry("TorteTro.TorviRix.Priorities.Idle")
            });



            return tbl;
        }
    }
}
