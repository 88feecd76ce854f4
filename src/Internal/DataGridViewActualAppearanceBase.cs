/*
 * Resolves theme resources for grid appearances from the light or dark theme dictionary, with one
 * resource cache per theme.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.DataGrid.Internal {
    public abstract class DataGridViewActualAppearanceBase : Core.Internal.ActualAppearanceBase {
        /// <summary>
        /// Static, so all instances of all derived appearances share these two caches;
        /// GetResourceCache picks one by IsLight.
        /// </summary>
        static readonly Dictionary<string, object> lightResourceCache = new Dictionary<string, object>();
        static readonly Dictionary<string, object> darkResourceCache = new Dictionary<string, object>();
        protected DataGridViewActualAppearanceBase(Core.Internal.IAppearanceOwner owner) : base(owner) { }
        /// <summary>
        /// Exposes the base IsLight to this assembly.
        /// </summary>
        internal new bool IsLight {
            get { return base.IsLight; }
        }
        protected override ResourceDictionary GetThemeResources(bool isLight) {
            return isLight ? ThemeResourceProvider.LightTheme : ThemeResourceProvider.DarkTheme;
        }
        protected override Dictionary<string, object> GetResourceCache() {
            return IsLight ? lightResourceCache : darkResourceCache;
        }
    }
}
