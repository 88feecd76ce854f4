/*
 * Holds the display data for one group row: its handle, caption, value, formatted text, summary
 * and collapse state, each raising change notifications. The grid refills an instance through Set
 * and gets one all-properties notification. IsCollapsed is the only public setter, and setting it
 * asks the owning DataGridView to collapse or expand that row. Summaries handed in are wired so
 * that a change in any of their values asks the grid to update this row's group summary value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Maui.Core;
using DevExpress.Maui.Core.Internal;
using DevExpress.Maui.DataGrid.Internal;

namespace DevExpress.Maui.DataGrid {
    public class GroupRowData : NotificationObject {
        readonly DataGridView gridView;
        int rowHandle;
        string groupText;
        string groupCaption;
        object groupValue;
        string groupValueText;
        /// <summary>
        /// Backs the obsolete Value property and is written only by SetValue, according to the
        /// grouping interval.
        /// </summary>
        object value;  
        string summary;
        bool isCollapsed;
        IReadOnlyList<DataSummary> summaries;
        public int RowHandle { 
            get => rowHandle;
            private set {
                if(rowHandle != value) {
                    rowHandle = value;
                    OnPropertyChanged(nameof(RowHandle));
                }
            } 
        }
        public string GroupText { 
            get => groupText;
            private set {
                if(groupText != value) {
                    groupText = value;
                    OnPropertyChanged(nameof(GroupText));
                }
            } 
        }
        public string GroupCaption {
            get => groupCaption;
            private set {
                if(groupCaption != value) {
                    groupCaption = value;
                    OnPropertyChanged(nameof(GroupCaption));
                }
            } 
        }
        public object GroupValue { 
            get => groupValue;
            private set {
                // The object != here compares references, so a boxed value equal to the old one
                // still raises a notification.
                if(groupValue != value) {
                    groupValue = value;
                    OnPropertyChanged(nameof(GroupValue));
                }
            } 
        }
        public string GroupValueText { 
            get => groupValueText;
            private set {
                if(groupValueText != value) {
                    groupValueText = value;
                    OnPropertyChanged(nameof(GroupValueText));
                }
            } 
        }
        public string Summary { 
            get => summary;
            private set {
                if(summary != value) {
                    summary = value;
                    OnPropertyChanged(nameof(Summary));
                }
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("Use GroupValue or GroupValueText instead.")]
        public object Value {
            get => value;
            private set {
                if(this.value != value) {
                    this.value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }
        }
        /// <summary>
        /// Raises the notification before calling the grid, and calls it with the current
        /// RowHandle. With no grid view, only the flag changes.
        /// </summary>
        public bool IsCollapsed { 
            get => isCollapsed;
            set {
                if(isCollapsed != value) {
                    isCollapsed = value;
                    OnPropertyChanged(nameof(IsCollapsed));
                    if(value) {
                        gridView?.CollapseGroupRow(RowHandle, true);
                    } else {
                        gridView?.ExpandGroupRow(RowHandle, true);
                    }
                }
            }
        }
        internal IReadOnlyList<DataSummary> Summaries {
            get => summaries;
            set { 
                // Compares references, so passing the same list again does not re-subscribe its
                // summaries.
                if(summaries != value) {
                    summaries = value;
                    SubscribeSummary();
                }
            }
        }
        internal GroupRowData(DataGridView gridView) {
            this.gridView = gridView;
        }
        /// <summary>
        /// Refills the object in place; fields are written directly to raise a single notification
        /// at the end instead of one per property. Summaries go through their setter, which hooks
        /// their value changes and raises nothing.
        /// </summary>
        internal void Set(int rowHandle, string groupCaption, object groupValue, string groupValueText, 
            string stringFormat, string summary, bool isCollapsed, IReadOnlyList<DataSummary> summaries,
            DataGroupInterval groupInterval) {
            this.rowHandle = rowHandle;
            this.groupCaption = groupCaption;
            this.groupValue = groupValue;
            this.groupValueText = groupValueText;
            // The format receives the caption as {0} and the value text as {1}, so "{0}: {1}" with
            // "Country" and "Spain" gives "Country: Spain".
            this.groupText = string.Format(stringFormat, groupCaption, groupValueText);
            this.summary = summary;
            this.isCollapsed = isCollapsed;
            // Goes through the setter so the summaries get their ValueChanged hooks.
            Summaries = summaries;
            // Must come after groupValue and groupValueText are assigned, because SetValue reads
            // them through their properties.
            SetValue(groupInterval);
            // An empty property name tells listeners that every property may have changed.
            OnPropertyChanged(string.Empty); //Update all formatted values
        }
        void SubscribeSummary() {
            if(summaries == null)
                return;
            for(int i = 0; i < summaries.Count; i++) {
                // Plain assignment replaces any earlier handler on the summary. If a summary
                // object is handed to several rows, only the last row to receive it is told of
                // changes.
                summaries[i].ValueChanged = GroupSummary_PropertyChanged;
            }
        }
        void GroupSummary_PropertyChanged() 
            => gridView.UpdateGroupSummaryValue(RowHandle);

        /// <summary>
        /// Date strips the time from a DateTime, so a value at 14:30 becomes midnight of the same
        /// day, and non-DateTime values pass through. Month, Quarter, Year and the recursive
        /// intervals use the display text. Value uses the raw value. Any other interval leaves
        /// value as the previous Set left it.
        /// </summary>
        void SetValue(DataGroupInterval groupInterval) {
            switch(groupInterval) {
                case DataGroupInterval.Date: {
                        value = GroupValue is DateTime dt ? dt.Date : GroupValue;
                        break;
                    }
                case DataGroupInterval.Month:
                case DataGroupInterval.Quarter:
                case DataGroupInterval.Year:
                case DataGroupInterval.DateTimeRecursive:
                case DataGroupInterval.DateRecursive:
                    value = GroupValueText;
                    break;
                case DataGroupInterval.Value:
                    value = GroupValue;
                    break;
            }
        }
    }   
}
