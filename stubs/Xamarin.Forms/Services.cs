// Stand-in for Xamarin.Forms: Device, DependencyService, Forms.Init, styles, resources, OnIdiom, and the string/value conversions XAML and bindings use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static bool IsInitialized { get; private set; }
		public static void Init() { IsInitialized = true; }
	}

	public static class Device
	{
		public const string iOS = "iOS";
		public const string Android = "Android";
		// The head this app ran on was Android; the host may choose another.
		public static TargetPlatform OS { get; set; } = TargetPlatform.Android;
		/// <summary>
		/// RuntimePlatform is always "Android" here, even when OS is set to another value; in
		/// Xamarin.Forms it reports the platform the app is running on.
		/// </summary>
		public static string RuntimePlatform => Android;
		/// <summary>
		/// Idiom is always Phone here; in Xamarin.Forms it reflects the actual device (phone,
		/// tablet, desktop and so on).
		/// </summary>
		public static TargetIdiom Idiom => TargetIdiom.Phone;

		/// <summary>
		/// OpenUri hands the address to the Headless screen here instead of opening it in a browser
		/// or app on a device as Xamarin.Forms does.
		/// </summary>
		public static void OpenUri(Uri uri) => Headless.Screen.OpenUri(uri);

		/// <summary>
		/// The sizes are fixed numbers here and the element type is ignored; in Xamarin.Forms the
		/// result depends on the platform and on the element type passed in.
		/// </summary>
		public static double GetNamedSize(NamedSize size, Type targetElementType)
		{
			switch (size)
			{
				case NamedSize.Micro: return 10;
				case NamedSize.Small: return 14;
				case NamedSize.Medium: return 17;
				case NamedSize.Large: return 22;
				default: return 14;
			}
		}

		public static double GetNamedSize(NamedSize size, Element targetElement) => GetNamedSize(size, targetElement?.GetType());

		/// <summary>
		/// The action is posted to the Headless dispatcher rather than to a platform UI thread.
		/// </summary>
		public static void BeginInvokeOnMainThread(Action action) => Headless.Dispatch.Post(action);
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class DependencyAttribute : Attribute
	{
		public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
		internal Type Implementor { get; }
	}

	public static class DependencyService
	{
		static readonly object Gate = new object();
		static readonly List<(Type service, Type impl)> Types = new List<(Type, Type)>();
		static readonly Dictionary<Type, object> Singletons = new Dictionary<Type, object>();

		public static void Register<T>() where T : class => Register(typeof(T), typeof(T));
		public static void Register<T, TImpl>() where T : class where TImpl : class, T => Register(typeof(T), typeof(TImpl));
		public static void RegisterSingleton<T>(T instance) where T : class
		{
			lock (Gate) { Register(typeof(T), instance.GetType()); Singletons[typeof(T)] = instance; }
		}

		static void Register(Type service, Type impl)
		{
			lock (Gate) { Types.RemoveAll(t => t.service == service); Types.Add((service, impl)); Singletons.Remove(service); }
		}

		/// <summary>
		/// Get only finds types added through Register or RegisterSingleton; Dependency attributes
		/// on assemblies are never scanned here, unlike Xamarin.Forms, which discovers
		/// implementations from them.
		/// </summary>
		public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
		{
			lock (Gate)
			{
				var entry = Types.FirstOrDefault(t => t.service == typeof(T));
				if (entry.impl == null) entry = Types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t.impl));
				if (entry.impl == null) return null;
				if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)Activator.CreateInstance(entry.impl);
				if (Singletons.TryGetValue(entry.service, out var s)) return (T)s;
				var inst = Activator.CreateInstance(entry.impl);
				Singletons[entry.service] = inst;
				return (T)inst;
			}
		}
	}

	public sealed class Setter
	{
		public BindableProperty Property { get; set; }
		public object Value { get; set; }
	}

	[ContentProperty(nameof(Setters))]
	public sealed class Style
	{
		public Style(Type targetType) { TargetType = targetType; }
		public Type TargetType { get; }
		public IList<Setter> Setters { get; } = new List<Setter>();
		public Style BasedOn { get; set; }
		public bool ApplyToDerivedTypes { get; set; }
		public bool CanCascade { get; set; }
		public string Class { get; set; }

		internal void Apply(BindableObject target)
		{
			BasedOn?.Apply(target);
			foreach (var s in Setters)
				if (s.Property != null) target.SetValue(s.Property, ValueConverter.ConvertTo(s.Value, s.Property.ReturnType));
		}
	}

	public class ResourceDictionary : IEnumerable<KeyValuePair<string, object>>
	{
		readonly Dictionary<string, object> _inner = new Dictionary<string, object>();
		public ICollection<ResourceDictionary> MergedDictionaries { get; } = new List<ResourceDictionary>();
		public int Count => _inner.Count;
		public ICollection<string> Keys => _inner.Keys;
		public ICollection<object> Values => _inner.Values;

		public object this[string key]
		{
			get
			{
				if (TryGetValue(key, out var v)) return v;
				throw new KeyNotFoundException("The resource '" + key + "' is not present in the dictionary.");
			}
			set => _inner[key] = value;
		}

		public void Add(string key, object value) => _inner.Add(key, value);
		public void Add(Style implicitStyle) => _inner[implicitStyle.TargetType.FullName] = implicitStyle;
		public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);
		public bool Remove(string key) => _inner.Remove(key);
		public void Clear() => _inner.Clear();
		public bool ContainsKey(string key) => TryGetValue(key, out _);

		public bool TryGetValue(string key, out object value)
		{
			if (_inner.TryGetValue(key, out value)) return true;
			foreach (var m in MergedDictionaries.Reverse())
				if (m.TryGetValue(key, out value)) return true;
			return false;
		}

		public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _inner.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class OnIdiom<T>
	{
		public T Phone { get; set; }
		public T Tablet { get; set; }
		public T Desktop { get; set; }
		public T TV { get; set; }
		public T Watch { get; set; }
		/// <summary>
		/// The conversion always yields Phone, whatever the idiom; in Xamarin.Forms it picks the
		/// value that matches Device.Idiom.
		/// </summary>
		public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.Phone;
	}

	public class OnPlatform<T>
	{
		public T iOS { get; set; }
		public T Android { get; set; }
		public T WinPhone { get; set; }
		public T Default { get; set; }
		/// <summary>
		/// The conversion always yields Android and never falls back to Default, even when
		/// Device.OS is changed; in Xamarin.Forms the value is picked to match the running
		/// platform.
		/// </summary>
		public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Android;
	}

	// String -> value conversions of the XAML subset, and value -> target type conversions for bindings.
	internal static class ValueConverter
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		internal static object ConvertTo(object value, Type target)
		{
			if (target == null || target == typeof(object)) return value;
			if (value == null) return target.IsValueType && Nullable.GetUnderlyingType(target) == null ? Activator.CreateInstance(target) : null;
			if (target.IsInstanceOfType(value)) return value;
			var under = Nullable.GetUnderlyingType(target);
			if (under != null) return ConvertTo(value, under);
			if (value is string s) return FromString(s, target);
			if (target == typeof(string)) return value.ToString();
			var op = FindImplicit(value.GetType(), value.GetType(), target) ?? FindImplicit(target, value.GetType(), target);
			if (op != null) return op.Invoke(null, new[] { value });
			if (target.IsEnum && value is IConvertible) return Enum.ToObject(target, value);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target)) return Convert.ChangeType(value, target, Inv);
			throw new InvalidCastException("Cannot convert " + value.GetType().Name + " to " + target.Name);
		}

		static MethodInfo FindImplicit(Type on, Type from, Type to)
			=> on.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == to
					&& m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));

		internal static object FromString(string s, Type t)
		{
			var under = Nullable.GetUnderlyingType(t);
			if (under != null) return string.IsNullOrEmpty(s) ? null : FromString(s, under);
			if (t == typeof(string) || t == typeof(object)) return s;
			s = s.Trim();
			if (t.IsEnum)
			{
				long acc = 0;
				foreach (var part in s.Split(new[] { '|', ',' }, StringSplitOptions.RemoveEmptyEntries))
					acc |= Convert.ToInt64(Enum.Parse(t, part.Trim(), true), Inv);
				return Enum.ToObject(t, acc);
			}
			if (t == typeof(bool)) return bool.Parse(s);
			if (t == typeof(double) || t == typeof(float) || t == typeof(decimal))
			{
				if (double.TryParse(s, NumberStyles.Float, Inv, out var d)) return Convert.ChangeType(d, t, Inv);
				if (Enum.TryParse<NamedSize>(s, true, out var ns)) return Convert.ChangeType(Device.GetNamedSize(ns, typeof(Label)), t, Inv);
				throw new FormatException("Not a number: " + s);
			}
			if (t.IsPrimitive) return Convert.ChangeType(s, t, Inv);
			if (t == typeof(Color)) return ToColor(s);
			if (t == typeof(Thickness))
			{
				var n = Numbers(s);
				if (n.Length == 1) return new Thickness(n[0]);
				if (n.Length == 2) return new Thickness(n[0], n[1]);
				if (n.Length == 4) return new Thickness(n[0], n[1], n[2], n[3]);
				throw new FormatException("Not a Thickness: " + s);
			}
			if (t == typeof(Rectangle))
			{
				var n = Numbers(s);
				if (n.Length != 4) throw new FormatException("Not a Rectangle: " + s);
				return new Rectangle(n[0], n[1], n[2], n[3]);
			}
			if (t == typeof(LayoutOptions))
			{
				var f = typeof(LayoutOptions).GetField(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
				if (f == null) throw new FormatException("Not a LayoutOptions: " + s);
				return f.GetValue(null);
			}
			if (t == typeof(GridLength))
			{
				if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
				if (s.EndsWith("*")) return new GridLength(s.Length == 1 ? 1 : double.Parse(s.TrimEnd('*'), Inv), GridUnitType.Star);
				return new GridLength(double.Parse(s, Inv));
			}
			if (t == typeof(Font))
			{
				var font = Font.Default;
				foreach (var part in s.Split(',').Select(p => p.Trim()))
				{
					if (Enum.TryParse<NamedSize>(part, true, out var ns)) font = Font.SystemFontOfSize(ns).WithAttributes(font.FontAttributes);
					else if (double.TryParse(part, NumberStyles.Float, Inv, out var size)) font = Font.SystemFontOfSize(size, font.FontAttributes);
					else if (Enum.TryParse<FontAttributes>(part, true, out var fa)) font = font.WithAttributes(font.FontAttributes | fa);
				}
				return font;
			}
			if (t == typeof(ImageSource)) return (ImageSource)s;
			if (t == typeof(FileImageSource)) return (FileImageSource)s;
			if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
			if (t == typeof(DateTime)) return DateTime.Parse(s, Inv);
			if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, Inv);
			if (t == typeof(Keyboard))
			{
				var p = typeof(Keyboard).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
				if (p == null) throw new FormatException("Not a Keyboard: " + s);
				return p.GetValue(null);
			}
			var op = FindImplicit(t, typeof(string), t);
			if (op != null) return op.Invoke(null, new object[] { s });
			throw new FormatException("Cannot convert \"" + s + "\" to " + t.Name);
		}

		static Color ToColor(string s)
		{
			if (s.StartsWith("#")) return Color.FromHex(s);
			var p = typeof(Color).GetProperty(s, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
			if (p != null && p.PropertyType == typeof(Color)) return (Color)p.GetValue(null);
			throw new FormatException("Not a Color: " + s);
		}

		static double[] Numbers(string s) => s.Split(',').Select(x => double.Parse(x.Trim(), Inv)).ToArray();
	}
}
