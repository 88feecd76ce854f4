/*
 * Immutable, publicly constructible arguments pairing a row handle with its item, with no Set or
 * Clear reuse.
 */
namespace DevExpress.Maui.DataGrid
{
    public class SwipeItemTapEventArgs : System.EventArgs
    {
        public int RowHandle { get; }
        public object Item { get; }
        public SwipeItemTapEventArgs(int rowHandle, object item)
        {
            RowHandle = rowHandle;
            Item = item;
        }
    }
}
