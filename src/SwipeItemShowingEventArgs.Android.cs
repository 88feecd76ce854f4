/*
 * Reusable cancelable arguments describing a swipe item for a row; Set fills every property and
 * resets Cancel, and Clear releases the swipe item and row item references.
 */
using DevExpress.Maui.DataGrid;
using System.ComponentModel;

namespace DevExpress.Maui.DataGrid {
    public class SwipeItemShowingEventArgs : CancelEventArgs {
        public SwipeItem SwipeItem { get; private set; }
        public int RowHandle { get; private set; }
        public object Item { get; private set; }
        public bool IsStartSwipeItem { get; private set; }
        internal SwipeItemShowingEventArgs() { }
        internal void Set(SwipeItem swipeItem, int rowHandle, object item, bool isStartSwipeItem) {
            SwipeItem = swipeItem;
            RowHandle = rowHandle;
            Item = item;
            IsStartSwipeItem = isStartSwipeItem;
            Cancel = false;
        }

        /// <summary>
        /// RowHandle and IsStartSwipeItem keep their last values after Clear until the next Set.
        /// </summary>
        internal void Clear() {
            SwipeItem = null;
            Item = null;
        }
    }
}
