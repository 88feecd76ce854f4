// Stand-in for the vendor's core library (…Maui.Core appearance): appearance objects that report their changes, and actual values resolved from owner, appearance or theme.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.Core {
	public abstract class AppearanceBase : BindableObject {
		public event EventHandler Changed;
		protected static void RaiseChanged<TValue>(AppearanceBase appearance, TValue oldValue, TValue newValue) {
			appearance.Changed?.Invoke(appearance, EventArgs.Empty);
		}
	}
	public enum VisibilityState { Default, Always }
}

namespace DevExpress.Maui.Core.Internal {
	public static class DXColor {
		// An unset color: appearance lookups and native conversions treat it as "take the default".
		public static readonly Color Default = null;
		public static readonly Color Transparent = Colors.Transparent;
	}
	public interface IAppearanceOwner {
		bool IsLoaded { get; }
		void OnAppearanceChanged(bool isThemeChanged);
	}
	public abstract class ActualAppearanceBase {
		readonly IAppearanceOwner owner;
		protected ActualAppearanceBase(IAppearanceOwner owner) {
			this.owner = owner;
			// The application keeps this handler weakly, so the owner is not held alive by it.
			if(Application.Current != null)
				Application.Current.RequestedThemeChanged += OnRequestedThemeChanged;
		}
		protected virtual BindableObject Element => (BindableObject)owner;
		protected bool IsLight => Application.Current?.RequestedTheme != AppTheme.Dark;
		protected abstract ResourceDictionary GetThemeResources(bool isLight);
		protected abstract Dictionary<string, object> GetResourceCache();

		void OnRequestedThemeChanged(object sender, AppThemeChangedEventArgs e) => owner.OnAppearanceChanged(true);

		protected object GetValue(BindableProperty property, string themeKey) => GetValue(Element, property, themeKey);
		protected object GetValue(BindableObject source, BindableProperty property, string themeKey) => GetValue(source, property, () => GetThemeValue(property, themeKey));
		protected object GetValue(BindableObject source, BindableProperty property, Func<object> fallback) {
			return source != null && source.IsSet(property) ? source.GetValue(property) : fallback();
		}
		protected object GetValue(BindableObject source, BindableProperty property, BindableObject appearance, BindableProperty appearanceProperty, string themeKey) {
			return GetValue(source, property, () => GetValue(appearance, appearanceProperty, themeKey));
		}
		protected object GetValue(BindableObject source, BindableProperty property, BindableObject appearance, BindableProperty appearanceProperty, Func<object> fallback) {
			return GetValue(source, property, () => GetValue(appearance, appearanceProperty, fallback));
		}
		object GetThemeValue(BindableProperty property, string themeKey) {
			var cache = GetResourceCache();
			if(!cache.TryGetValue(themeKey, out object value)) {
				GetThemeResources(IsLight).TryGetValue(themeKey, out value);
				if(value is string text && property.ReturnType != typeof(string))
					value = TypeDescriptor.GetConverter(property.ReturnType).ConvertFromString(null, CultureInfo.InvariantCulture, text);
				cache[themeKey] = value;
			}
			return value ?? property.DefaultValue;
		}
	}
}
