// Stand-in for Xamarin.Forms: BindableObject/BindableProperty (real value storage, PropertyChanged) and the binding engine ({Binding}, SetBinding).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
	public sealed class BindableProperty
	{
		public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
		public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
		public delegate object CoerceValueDelegate(BindableObject bindable, object value);
		public delegate object CreateDefaultValueDelegate(BindableObject bindable);

		BindableProperty() { }
		public string PropertyName { get; private set; }
		public Type ReturnType { get; private set; }
		public Type DeclaringType { get; private set; }
		public object DefaultValue { get; private set; }
		public BindingMode DefaultBindingMode { get; private set; }
		public bool IsReadOnly { get; private set; }
		internal BindingPropertyChangedDelegate PropertyChanged;
		internal CoerceValueDelegate CoerceValue;
		internal ValidateValueDelegate ValidateValue;
		internal CreateDefaultValueDelegate DefaultValueCreator;
		internal bool Attached;

		/// <summary>
		/// This stub accepts the propertyChanging argument but never stores or calls it, whereas
		/// Xamarin.Forms invokes it before each value change. Null name or type arguments are not
		/// checked here either, while Xamarin.Forms throws ArgumentNullException for them.
		/// </summary>
		public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
			BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
			BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangedDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
				defaultValue = Activator.CreateInstance(returnType);
			return new BindableProperty
			{
				PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
				DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
				ValidateValue = validateValue, PropertyChanged = propertyChanged, CoerceValue = coerceValue, DefaultValueCreator = defaultValueCreator
			};
		}

		public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
			BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
			BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangedDelegate propertyChanging = null,
			CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
		{
			var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
			p.Attached = true;
			return p;
		}

		// Finds the static "<name>Property" field on the type or its bases.
		internal static BindableProperty Find(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly);
				if (f != null && f.FieldType == typeof(BindableProperty)) return (BindableProperty)f.GetValue(null);
			}
			return null;
		}

		public override string ToString() => PropertyName;
	}

	public interface IValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public abstract class BindingBase
	{
		public BindingMode Mode { get; set; }
		public string StringFormat { get; set; }
		/// <summary>
		/// This stub never reads FallbackValue or TargetNullValue: an unresolved path leaves the
		/// target untouched and a null result is set as null. Xamarin.Forms applies these values in
		/// those cases.
		/// </summary>
		public object FallbackValue { get; set; }
		public object TargetNullValue { get; set; }
	}

	public sealed class Binding : BindingBase
	{
		public Binding() { }
		public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
		{
			Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
		}
		public string Path { get; set; }
		public IValueConverter Converter { get; set; }
		public object ConverterParameter { get; set; }
		public object Source { get; set; }

		// Resolves the path against a source object (used by Picker.ItemDisplayBinding and ListView.GroupDisplayBinding).
		internal object Evaluate(object source)
		{
			object v = BindingExpression.Resolve(Source ?? source, Path, null, out _);
			if (Converter != null) v = Converter.Convert(v, typeof(object), ConverterParameter, CultureInfo.CurrentCulture);
			if (StringFormat != null && v != null) v = string.Format(CultureInfo.CurrentCulture, StringFormat, v);
			return v;
		}
	}

	public static class BindableObjectExtensions
	{
		public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
			=> self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
	}

	// One applied binding: target (a BindableProperty or a plain CLR property) <- path on the source.
	sealed class BindingExpression
	{
		readonly BindableObject _target;
		readonly BindableProperty _property;
		readonly PropertyInfo _clrProperty;
		internal readonly Binding Binding;
		readonly List<(INotifyPropertyChanged obj, PropertyChangedEventHandler h)> _subs = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		object _leafOwner; PropertyInfo _leafProperty;

		public BindingExpression(BindableObject target, BindableProperty property, PropertyInfo clrProperty, Binding binding)
		{
			_target = target; _property = property; _clrProperty = clrProperty; Binding = binding;
		}

		Type TargetType => _property?.ReturnType ?? _clrProperty.PropertyType;
		internal BindingMode Mode => Binding.Mode != BindingMode.Default ? Binding.Mode : (_property?.DefaultBindingMode ?? BindingMode.OneWay);

		public void Apply()
		{
			Unsubscribe();
			var source = Binding.Source ?? _target.BindingContext;
			if (source == null) return;
			// In this stub a OneWayToSource binding pushes nothing when it is applied, so the
			// source first gets a value only after the target changes. Xamarin.Forms writes the
			// target's current value to the source as soon as the binding is applied.
			if (Mode == BindingMode.OneWayToSource) return;
			var value = Resolve(source, Binding.Path, this, out bool ok);
			if (!ok) return;
			if (Binding.Converter != null) value = Binding.Converter.Convert(value, TargetType, Binding.ConverterParameter, CultureInfo.CurrentCulture);
			if (Binding.StringFormat != null) value = string.Format(CultureInfo.CurrentCulture, Binding.StringFormat, value);
			value = ValueConverter.ConvertTo(value, TargetType);
			if (_property != null) _target.SetValueCore(_property, value, fromBinding: true);
			else _clrProperty.SetValue(_target, value);
		}

		// Called when the target property changed by other means than the binding (TwoWay / OneWayToSource).
		public void PushBack(object value)
		{
			if (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource) return;
			if (_leafProperty == null || !_leafProperty.CanWrite || _leafOwner == null)
			{
				if (Mode == BindingMode.OneWayToSource) { Resolve(Binding.Source ?? _target.BindingContext, Binding.Path, this, out _); }
				if (_leafProperty == null || !_leafProperty.CanWrite || _leafOwner == null) return;
			}
			if (Binding.Converter != null) value = Binding.Converter.ConvertBack(value, _leafProperty.PropertyType, Binding.ConverterParameter, CultureInfo.CurrentCulture);
			try { _leafProperty.SetValue(_leafOwner, ValueConverter.ConvertTo(value, _leafProperty.PropertyType)); } catch (Exception) { }
		}

		public void Unsubscribe()
		{
			foreach (var (obj, h) in _subs) obj.PropertyChanged -= h;
			_subs.Clear();
			_leafOwner = null; _leafProperty = null;
		}

		internal static object Resolve(object source, string path, BindingExpression expr, out bool ok)
		{
			ok = true;
			if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".") return source;
			object cur = source;
			var parts = path.Trim().Split('.');
			for (int i = 0; i < parts.Length; i++)
			{
				if (cur == null) { ok = true; return null; }
				var name = parts[i].Trim();
				string index = null;
				int br = name.IndexOf('[');
				if (br >= 0) { index = name.Substring(br + 1).TrimEnd(']'); name = name.Substring(0, br); }
				if (expr != null && cur is INotifyPropertyChanged npc)
				{
					string watched = name;
					PropertyChangedEventHandler h = (s, e) =>
					{
						if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == watched) expr.Apply();
					};
					npc.PropertyChanged += h;
					expr._subs.Add((npc, h));
				}
				PropertyInfo pi = name.Length == 0 ? null : FindProperty(cur.GetType(), name);
				if (name.Length > 0 && pi == null)
				{
					var fi = cur.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
					if (fi == null) { ok = false; return null; }
					cur = fi.GetValue(cur);
				}
				else if (pi != null)
				{
					if (expr != null && i == parts.Length - 1 && index == null) { expr._leafOwner = cur; expr._leafProperty = pi; }
					cur = pi.GetValue(cur);
				}
				if (index != null && cur != null)
				{
					if (cur is System.Collections.IList list && int.TryParse(index, out int n)) cur = n < list.Count ? list[n] : null;
					else if (cur is System.Collections.IDictionary d) cur = d.Contains(index) ? d[index] : null;
				}
			}
			return cur;
		}

		internal static PropertyInfo FindProperty(Type type, string name)
		{
			for (var t = type; t != null; t = t.BaseType)
			{
				var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				if (p != null && p.GetIndexParameters().Length == 0) return p;
			}
			return null;
		}
	}

	public abstract class BindableObject : INotifyPropertyChanged
	{
		readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
		Dictionary<object, BindingExpression> _bindings;
		object _bindingContext;
		bool _bindingContextExplicit;

		/// <summary>
		/// This stub keeps BindingContext in a field, not in this property's value store, so
		/// GetValue(BindingContextProperty) gives the default null here. In Xamarin.Forms it
		/// returns the context.
		/// </summary>
		public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;
		public event EventHandler BindingContextChanged;

		public object BindingContext
		{
			get => _bindingContext;
			set { _bindingContextExplicit = true; SetBindingContextCore(value); }
		}

		internal void SetInheritedBindingContext(object value)
		{
			if (_bindingContextExplicit) return;
			SetBindingContextCore(value);
		}

		public static void SetInheritedBindingContext(BindableObject bindable, object value) => bindable.SetInheritedBindingContext(value);

		void SetBindingContextCore(object value)
		{
			if (ReferenceEquals(_bindingContext, value)) return;
			OnPropertyChanging(nameof(BindingContext));
			_bindingContext = value;
			ApplyBindings();
			PropagateBindingContext(value);
			OnBindingContextChanged();
			OnPropertyChanged(nameof(BindingContext));
		}

		protected virtual void OnBindingContextChanged() => BindingContextChanged?.Invoke(this, EventArgs.Empty);

		internal virtual void PropagateBindingContext(object context) { }

		protected void ApplyBindings()
		{
			if (_bindings == null) return;
			foreach (var b in new List<BindingExpression>(_bindings.Values)) b.Apply();
		}

		public object GetValue(BindableProperty property)
		{
			if (property == null) throw new ArgumentNullException(nameof(property));
			if (_values.TryGetValue(property, out var v)) return v;
			if (property.DefaultValueCreator != null)
			{
				v = property.DefaultValueCreator(this);
				_values[property] = v;
				return v;
			}
			return property.DefaultValue;
		}

		public void SetValue(BindableProperty property, object value) => SetValueCore(property, value, fromBinding: false);

		internal bool IsSet(BindableProperty property) => _values.ContainsKey(property);

		internal void SetValueCore(BindableProperty property, object value, bool fromBinding)
		{
			if (property == null) throw new ArgumentNullException(nameof(property));
			value = ValueConverter.ConvertTo(value, property.ReturnType);
			if (property.ValidateValue != null && !property.ValidateValue(this, value))
				throw new ArgumentException("Value is an invalid value for " + property.PropertyName, nameof(value));
			if (property.CoerceValue != null) value = property.CoerceValue(this, value);
			var old = GetValue(property);
			if (Equals(old, value)) { _values[property] = value; return; }
			OnPropertyChanging(property.PropertyName);
			_values[property] = value;
			property.PropertyChanged?.Invoke(this, old, value);
			OnPropertyChanged(property.PropertyName);
			if (!fromBinding) PushBack(property, value);
		}

		void PushBack(BindableProperty property, object value)
		{
			if (_bindings != null && _bindings.TryGetValue(property, out var b)) b.PushBack(value);
		}

		/// <summary>
		/// Unlike SetValue, this raises no PropertyChanging event in this stub, while Xamarin.Forms
		/// raises it before removing the value.
		/// </summary>
		public void ClearValue(BindableProperty property)
		{
			if (!_values.ContainsKey(property)) return;
			var old = _values[property];
			_values.Remove(property);
			if (!Equals(old, property.DefaultValue))
			{
				property.PropertyChanged?.Invoke(this, old, property.DefaultValue);
				OnPropertyChanged(property.PropertyName);
			}
		}

		public void SetBinding(BindableProperty targetProperty, BindingBase binding)
		{
			// Xamarin.Forms allows binding BindingContext itself; this stub throws
			// NotSupportedException instead.
			if (targetProperty == BindingContextProperty && binding is Binding)
				throw new NotSupportedException("Binding the BindingContext is not supported by the headless stand-in.");
			AddBinding(targetProperty, new BindingExpression(this, targetProperty, null, (Binding)binding));
		}

		internal void SetBinding(PropertyInfo clrProperty, Binding binding)
			=> AddBinding(clrProperty, new BindingExpression(this, null, clrProperty, binding));

		void AddBinding(object key, BindingExpression expr)
		{
			_bindings = _bindings ?? new Dictionary<object, BindingExpression>();
			if (_bindings.TryGetValue(key, out var old)) old.Unsubscribe();
			_bindings[key] = expr;
			expr.Apply();
		}

		public void RemoveBinding(BindableProperty property)
		{
			if (_bindings != null && _bindings.TryGetValue(property, out var old)) { old.Unsubscribe(); _bindings.Remove(property); }
		}

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

		protected virtual void OnPropertyChanging([CallerMemberName] string propertyName = null)
			=> PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));

		// Typed helpers for the stand-in's own properties.
		internal T Get<T>(BindableProperty p) => (T)GetValue(p);
	}
}
