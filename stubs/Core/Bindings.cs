// Stand-in for the vendor's core library (…Maui.Core.Internal bindings): bindable properties named after the property an expression picks.
using System;
using System.Linq.Expressions;
using Microsoft.Maui.Controls;

namespace DevExpress.Maui.Core.Internal {
	public class BindingUtils {
		public static BindingUtils Instance { get; } = new BindingUtils();

		public BindableProperty CreateBindableProperty<TOwner, TValue>(Expression<Func<TOwner, TValue>> property, TValue defaultValue = default, BindingMode defaultBindingMode = BindingMode.OneWay,
			BindableProperty.ValidateValueDelegate validateValue = null, BindableProperty.BindingPropertyChangedDelegate propertyChanged = null,
			BindableProperty.BindingPropertyChangingDelegate propertyChanging = null, BindableProperty.CoerceValueDelegate coerceValue = null,
			BindableProperty.CreateDefaultValueDelegate defaultValueCreator = null) {
			return BindableProperty.Create(GetPropertyName(property), typeof(TValue), typeof(TOwner), defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
		}
		public BindableProperty CreateBindableProperty<TOwner, TValue>(Expression<Func<TOwner, TValue>> property, TValue defaultValue, BindableProperty.BindingPropertyChangedDelegate propertyChanged) {
			return CreateBindableProperty(property, defaultValue, BindingMode.OneWay, null, propertyChanged);
		}
		public BindableProperty CreateBindableProperty<TOwner, TValue>(Expression<Func<TOwner, TValue>> property, TValue defaultValue, BindingMode defaultBindingMode, BindableProperty.BindingPropertyChangedDelegate propertyChanged) {
			return CreateBindableProperty(property, defaultValue, defaultBindingMode, null, propertyChanged);
		}
		public BindablePropertyKey CreateBindablePropertyReadOnly<TOwner, TValue>(Expression<Func<TOwner, TValue>> property, TValue defaultValue) {
			return BindableProperty.CreateReadOnly(GetPropertyName(property), typeof(TValue), typeof(TOwner), defaultValue);
		}
		internal static string GetPropertyName(LambdaExpression property) {
			var body = property.Body is UnaryExpression convert ? convert.Operand : property.Body;
			return ((MemberExpression)body).Member.Name;
		}
	}

	public static class BindableRegistrar {
		public static BindableRegistrar<TOwner> New<TOwner>() where TOwner : BindableObject => new BindableRegistrar<TOwner>();
	}
	public class BindableRegistrar<TOwner> where TOwner : BindableObject {
		public BindablePropertyBuilder<TOwner, TValue> Create<TValue>(Expression<Func<TOwner, TValue>> property) => Register(property);
		public static BindablePropertyBuilder<TOwner, TValue> Register<TValue>(Expression<Func<TOwner, TValue>> property) {
			return new BindablePropertyBuilder<TOwner, TValue>(BindingUtils.GetPropertyName(property));
		}
	}
	public class BindablePropertyBuilder<TOwner, TValue> where TOwner : BindableObject {
		readonly string name;
		TValue defaultValue;
		BindingMode defaultBindingMode = BindingMode.OneWay;
		Action<TOwner, TValue, TValue> changed;
		internal BindablePropertyBuilder(string name) {
			this.name = name;
		}
		public BindablePropertyBuilder<TOwner, TValue> WithDefaultValue(TValue value) {
			defaultValue = value;
			return this;
		}
		public BindablePropertyBuilder<TOwner, TValue> WithDefaultBinding(BindingMode mode = BindingMode.TwoWay) {
			defaultBindingMode = mode;
			return this;
		}
		public BindablePropertyBuilder<TOwner, TValue> WhenChanged(Action<TOwner, TValue, TValue> action) {
			changed = action;
			return this;
		}
		public BindableProperty AsProperty() {
			var action = changed;
			return BindableProperty.Create(name, typeof(TValue), typeof(TOwner), defaultValue, defaultBindingMode,
				propertyChanged: action == null ? null : (bindable, oldValue, newValue) => action((TOwner)bindable, (TValue)oldValue, (TValue)newValue));
		}
	}
}
