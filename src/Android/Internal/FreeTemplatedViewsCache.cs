/*
 * Stores DXGridViewContainer instances in one first-in, first-out queue per DataTemplate and hands
 * them back only for the same template.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Android.Internal {
    public class FreeTemplatedViewsCache {
        /// <summary>
        /// Returns false with freeView set to null when the template was never stored or its queue
        /// is empty, and an emptied queue stays in the dictionary.
        /// </summary>
        public bool TryGetFreeView(DataTemplate key, out DXGridViewContainer freeView) {
            if(freeTemplatedViewsCache.TryGetValue(key, out var container))
                return container.TryDequeue(out freeView);
            freeView = null;
            return false;
        }
        public void PutFreeView(DataTemplate key, DXGridViewContainer freeView) {
            if(!freeTemplatedViewsCache.TryGetValue(key, out var container)) {
                container = new Queue<DXGridViewContainer>();
                freeTemplatedViewsCache.Add(key, container);
            }
            container.Enqueue(freeView);

        }
        readonly Dictionary<DataTemplate, Queue<DXGridViewContainer>> freeTemplatedViewsCache = new Dictionary<DataTemplate, Queue<DXGridViewContainer>>();
    }
}
