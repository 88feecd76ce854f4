// Stand-in for the vendor's core library (…Maui.Core platform checks, …Maui.Core and …Maui.Controls handler registration, …Core.Internal view, focus and template helpers, …Data.Utils weak events, …Utils guards and DefaultBoolean).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

namespace DevExpress.Maui.Core {
	// The platform the app runs on (a plain .NET host is neither).
	public static class ON {
		public static bool Android => OperatingSystem.IsAndroid();
		public static bool iOS => OperatingSystem.IsIOS();
	}
	// Controls register their handlers here when their type is initialized; an app passes them to its builder with UseControlHandlers().
	public static class DevExpressHandlers {
		static readonly Dictionary<Type, Type> handlers = new Dictionary<Type, Type>();
		public static bool TryAddHandler<TView, THandler>() where TView : IElement where THandler : IElementHandler {
			lock(handlers)
				return handlers.TryAdd(typeof(TView), typeof(THandler));
		}
		internal static void AddTo(IMauiHandlersCollection collection) {
			lock(handlers) {
				foreach(var pair in handlers)
					collection.TryAddHandler(pair.Key, pair.Value);
			}
		}
	}
}

namespace DevExpress.Maui.Core.Internal {
	public static class ViewHelper {
		// The context of the nearest element with a handler, else the application's.
		public static IMauiContext GetMauiContext(Element element) {
			for(var current = element; current != null; current = current.Parent) {
				if(current.Handler?.MauiContext != null)
					return current.Handler.MauiContext;
			}
			return Application.Current?.Handler?.MauiContext;
		}
	}
	public static class DataTemplateExtensions {
		// A selector picks the template for the item; a plain template is its own choice.
		public static DataTemplate SelectTemplate(this DataTemplate template, object item, BindableObject container) {
			return template is DataTemplateSelector selector ? selector.SelectTemplate(item, container) : template;
		}
	}
	public static class InputHelper {
		// Focuses the element itself, or with inner the first enabled and visible input view inside it.
		public static Task<bool> FocusFirstFocusable(VisualElement element, bool inner) {
			var target = inner ? FindFocusable(element) ?? element : element;
			return Task.FromResult(target.Focus());
		}
		static VisualElement FindFocusable(IVisualTreeElement element) {
			foreach(var child in element.GetVisualChildren()) {
				if(child is InputView input && input.IsEnabled && input.IsVisible)
					return input;
				var found = FindFocusable(child);
				if(found != null)
					return found;
			}
			return null;
		}
	}
}

namespace DevExpress.Data.Utils {
	// Forwards an event to the owner without keeping it alive; once the owner is collected, the next event detaches the handler.
	public class WeakEventHandler<TOwner, TEventArgs, THandler> where TOwner : class {
		readonly WeakReference<TOwner> owner;
		readonly Action<TOwner, object, TEventArgs> onEvent;
		readonly Action<WeakEventHandler<TOwner, TEventArgs, THandler>, object> onDetach;
		public WeakEventHandler(TOwner owner, Action<TOwner, object, TEventArgs> onEvent, Action<WeakEventHandler<TOwner, TEventArgs, THandler>, object> onDetach, Func<WeakEventHandler<TOwner, TEventArgs, THandler>, THandler> createHandler) {
			this.owner = new WeakReference<TOwner>(owner);
			this.onEvent = onEvent;
			this.onDetach = onDetach;
			Handler = createHandler(this);
		}
		public THandler Handler { get; }
		public void OnEvent(object sender, TEventArgs e) {
			if(owner.TryGetTarget(out TOwner target))
				onEvent(target, sender, e);
			else
				onDetach(this, sender);
		}
	}
}

namespace DevExpress.Utils {
	public enum DefaultBoolean { False, Default }
	public static class Guard {
		public static void ArgumentNotNull(object value, string name) {
			if(value == null)
				throw new ArgumentNullException(name);
		}
	}
}

namespace DevExpress.Maui.Controls {
	public static class MauiAppBuilderExtensions {
		// The handlers are added when the app first resolves its handler factory, so a control must be initialized (created) before its first handler is requested.
		public static MauiAppBuilder UseControlHandlers(this MauiAppBuilder builder) => builder.ConfigureMauiHandlers(DevExpress.Maui.Core.DevExpressHandlers.AddTo);
	}
}

// The grid imports these namespaces but uses nothing from them; a type keeps each namespace present in the stand-in assembly.
namespace DevExpress.Maui.Controls.Internal {
	public static class NamespaceAnchor { }
}
namespace DevExpress.Maui.Core.Native {
	public static class NamespaceAnchor { }
}
