/*
 * Serves the grid's user-visible text from one fixed table of English strings keyed by
 * GridStringId. Code reads an entry through the static GetString, and XAML uses the class as a
 * markup extension whose Id property picks the entry when the markup loads. Both routes end in the
 * same dictionary lookup.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls.Xaml;

namespace DevExpress.Maui.DataGrid {
    /// <summary>
    /// The grid's user-visible strings. In XAML, {grid:GridLocalizer Id=...} gives the string of
    /// that id.
    /// </summary>
    public class GridLocalizer : IMarkupExtension<string> {
        /// <summary>
        /// Several entries are composite formats for string.Format, such as "{0} of {1}: {2}". The
        /// outlook entry packs its interval names into one string separated by semicolons. The
        /// class never changes the table after initialization.
        /// </summary>
        static readonly Dictionary<GridStringId, string> strings = new Dictionary<GridStringId, string>() {
            { GridStringId.GridOutlookIntervals, "Older;Last Month;Earlier this Month;Three Weeks Ago;Two Weeks Ago;Last Week;Yesterday;Today;Tomorrow;Next Week;Two Weeks Away;Three Weeks Away;Later this Month;Next Month;Beyond Next Month" },
            { GridStringId.EditorFormPage_Save, "Save" },
            { GridStringId.TotalSummaryDisplayFormat, "{0}: {1}" },
            { GridStringId.GroupSummaryCountDisplayFormat, "Count: {0}" },
            { GridStringId.GroupCaptionDisplayFormat, "{0}: {1}" },
            { GridStringId.GroupSummaryShortDisplayFormat, "{0}: {1}" },
            { GridStringId.GroupSummaryDisplayFormat, "{0} of {1}: {2}" },
            { GridStringId.GroupIntervalYearDisplayFormat, "{0:yyyy}" },
            { GridStringId.GroupIntervalMonthDisplayFormat, "{0:MMMM yyyy}" },
            { GridStringId.EditorFormPage_EditValues, "Edit Values" },
            { GridStringId.Caption_SummaryNone, string.Empty },
            { GridStringId.Caption_SummarySum, "Sum" },
            { GridStringId.Caption_SummaryMin, "Min" },
            { GridStringId.Caption_SummaryMax, "Max" },
            { GridStringId.Caption_SummaryCount, "Count" },
            { GridStringId.Caption_SummaryAverage, "Avg" },
            { GridStringId.Caption_SummaryCustom, "Custom" },
        };

        public GridStringId Id { get; set; }

        public static string GetString(GridStringId id) {
            // An id missing from the table throws KeyNotFoundException. Caption_SummaryNone yields
            // an empty string rather than failing.
            return strings[id];
        }
        /// <summary>
        /// The service provider is ignored. An Id never set in XAML looks up the enum's default
        /// value.
        /// </summary>
        public string ProvideValue(IServiceProvider serviceProvider) {
            return GetString(Id);
        }
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) {
            return ProvideValue(serviceProvider);
        }
    }
}
