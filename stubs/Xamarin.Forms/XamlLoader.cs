// Stand-in for the XAML runtime of Xamarin.Forms: builds the element tree of a .xaml onto its x:Class instance (called by the generated InitializeComponent).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
	public static class XamlLoader
	{
		const string FormsNs = "http://xamarin.com/schemas/2014/forms";
		static readonly string[] XNs = { "http://schemas.microsoft.com/winfx/2009/xaml", "http://schemas.microsoft.com/winfx/2006/xaml" };
		static bool IsX(XNamespace ns) => XNs.Contains(ns.NamespaceName);

		static readonly ConditionalWeakTable<object, Dictionary<string, object>> Scopes = new ConditionalWeakTable<object, Dictionary<string, object>>();
		static readonly ConditionalWeakTable<object, string> Names = new ConditionalWeakTable<object, string>();
		static readonly Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();

		static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type>
		{
			["String"] = typeof(string), ["Double"] = typeof(double), ["Int32"] = typeof(int), ["Int64"] = typeof(long), ["Single"] = typeof(float),
			["Boolean"] = typeof(bool), ["Decimal"] = typeof(decimal), ["Char"] = typeof(char), ["Byte"] = typeof(byte), ["Object"] = typeof(object),
			["TimeSpan"] = typeof(TimeSpan), ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri),
		};

		internal static void Register(object scopeRoot, string name, object value)
		{
			Scopes.GetOrCreateValue(scopeRoot)[name] = value;
			Names.AddOrUpdate(value, name);
		}

		internal static string NameOf(object element) => element != null && Names.TryGetValue(element, out var n) ? n : null;

		// The object registered under x:Name in the XAML loaded onto root (null if none).
		public static object FindByName(object root, string name)
			=> root != null && Scopes.TryGetValue(root, out var d) && d.TryGetValue(name, out var v) ? v : null;

		// Name lookup from an element upwards through the name scopes it lives in.
		internal static object FindInScopes(Element element, string name)
		{
			for (Element e = element; e != null; e = e.Parent)
			{
				var v = FindByName(e, name);
				if (v != null) return v;
			}
			return null;
		}

		sealed class Context
		{
			public object Root;          // handlers are looked up on it
			public object ScopeRoot;     // x:Name is registered in its scope
			public string File;
			public List<object> Ancestors = new List<object>();
			public Context With(object scopeRoot) => new Context { Root = Root, ScopeRoot = scopeRoot, File = File, Ancestors = new List<object>(Ancestors) };
		}

		// Builds the XAML onto root (the x:Class instance): attributes, children, events, resources, bindings.
		public static void Load(object root, string xaml, string fileName = null)
		{
			if (root == null) throw new ArgumentNullException(nameof(root));
			var doc = XDocument.Parse(xaml.TrimStart('\uFEFF'), LoadOptions.SetLineInfo);
			var ctx = new Context { Root = root, ScopeRoot = root, File = fileName ?? root.GetType().Name + ".xaml" };
			ApplyElement(ctx, doc.Root, root);
		}

		static Exception Fail(Context ctx, XObject at, string message, Exception inner = null)
		{
			var li = (IXmlLineInfo)at;
			var where = ctx.File + (li != null && li.HasLineInfo() ? "(" + li.LineNumber + "," + li.LinePosition + ")" : "");
			return new XamlParseException(where + ": " + message, inner);
		}

		// ---------------- types ----------------

		static Type ResolveType(Context ctx, XNamespace ns, string local, XElement at, IList<Type> typeArgs = null)
		{
			string nsName = ns.NamespaceName;
			if (IsX(ns))
			{
				if (XTypes.TryGetValue(local, out var xt)) return xt;
				throw Fail(ctx, at, "unknown x: type " + local);
			}
			string full;
			Assembly hint = null;
			if (nsName == FormsNs || nsName.Length == 0) { full = "Xamarin.Forms." + local; hint = typeof(Element).Assembly; }
			else if (nsName.StartsWith("clr-namespace:", StringComparison.Ordinal))
			{
				var clr = nsName.Substring("clr-namespace:".Length);
				int semi = clr.IndexOf(';');
				if (semi >= 0) clr = clr.Substring(0, semi);
				full = clr.Trim() + "." + local;
			}
			else if (nsName.StartsWith("using:", StringComparison.Ordinal)) full = nsName.Substring(6) + "." + local;
			else throw Fail(ctx, at, "unknown xmlns " + nsName);
			if (typeArgs != null && typeArgs.Count > 0) full += "`" + typeArgs.Count;
			var type = FindType(full, hint, ctx.Root.GetType().Assembly) ?? throw Fail(ctx, at, "type " + full + " not found");
			return typeArgs != null && typeArgs.Count > 0 ? type.MakeGenericType(typeArgs.ToArray()) : type;
		}

		static Type FindType(string full, Assembly hint, Assembly rootAssembly)
		{
			lock (TypeCache)
			{
				if (TypeCache.TryGetValue(full, out var cached)) return cached;
				var t = hint?.GetType(full) ?? rootAssembly.GetType(full) ?? typeof(Element).Assembly.GetType(full);
				if (t == null)
				{
					foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
						if ((t = a.GetType(full)) != null) break;
				}
				if (t == null)
				{
					foreach (var an in rootAssembly.GetReferencedAssemblies())
					{
						try { t = Assembly.Load(an).GetType(full); } catch (Exception) { }
						if (t != null) break;
					}
				}
				if (t != null) TypeCache[full] = t;
				return t;
			}
		}

		// "prefix:Name" / "Name" written in an attribute value, resolved with the xmlns in scope at the element.
		static Type ResolveTypeName(Context ctx, XElement at, string qualified)
		{
			qualified = qualified.Trim();
			int colon = qualified.IndexOf(':');
			XNamespace ns = colon < 0 ? at.GetDefaultNamespace() : at.GetNamespaceOfPrefix(qualified.Substring(0, colon));
			if (ns == null) throw Fail(ctx, at, "unknown xmlns prefix in " + qualified);
			return ResolveType(ctx, ns, colon < 0 ? qualified : qualified.Substring(colon + 1), at);
		}

		static List<Type> TypeArguments(Context ctx, XElement el)
		{
			var attr = el.Attributes().FirstOrDefault(a => IsX(a.Name.Namespace) && a.Name.LocalName == "TypeArguments");
			if (attr == null) return null;
			return attr.Value.Split(',').Select(s => ResolveTypeName(ctx, el, s)).ToList();
		}

		static string XAttr(XElement el, string name) => el.Attributes().FirstOrDefault(a => IsX(a.Name.Namespace) && a.Name.LocalName == name)?.Value;

		static bool IsPropertyElement(XElement el) => el.Name.LocalName.Contains(".");

		// ---------------- building ----------------

		static object CreateValue(Context ctx, XElement el)
		{
			if (IsX(el.Name.Namespace))
			{
				if (el.Name.LocalName == "Null") return null;
				if (XTypes.TryGetValue(el.Name.LocalName, out var xt)) return ValueConverter.FromString(el.Value, xt);
				throw Fail(ctx, el, "unsupported x:" + el.Name.LocalName);
			}
			if (el.Name.LocalName == "DataTemplate" && (el.Name.NamespaceName == FormsNs))
			{
				var content = el.Elements().FirstOrDefault(c => !IsPropertyElement(c)) ?? throw Fail(ctx, el, "empty DataTemplate");
				var captured = ctx.With(null);
				return new DataTemplate(() =>
				{
					var type = ResolveType(captured, content.Name.Namespace, content.Name.LocalName, content, TypeArguments(captured, content));
					var instance = Instantiate(captured, content, type);
					ApplyElement(captured.With(instance), content, instance);
					return instance;
				});
			}
			var t = ResolveType(ctx, el.Name.Namespace, el.Name.LocalName, el, TypeArguments(ctx, el));
			bool hasChildren = el.Elements().Any();
			string text = string.Concat(el.Nodes().OfType<XText>().Select(n => n.Value)).Trim();
			if (!hasChildren && text.Length > 0 && (t.IsValueType || t == typeof(string) || t.GetConstructor(Type.EmptyTypes) == null))
				return ValueConverter.FromString(text, t);
			var obj = Instantiate(ctx, el, t);
			ApplyElement(ctx, el, obj);
			return obj;
		}

		static object Instantiate(Context ctx, XElement el, Type type)
		{
			try
			{
				var args = el.Elements().FirstOrDefault(c => IsX(c.Name.Namespace) && c.Name.LocalName == "Arguments");
				if (args != null)
				{
					var values = args.Elements().Select(a => CreateValue(ctx, a)).ToArray();
					return Activator.CreateInstance(type, values);
				}
				if (type == typeof(Style))
				{
					var tt = el.Attribute("TargetType")?.Value ?? throw Fail(ctx, el, "Style needs TargetType");
					return new Style(ResolveTypeName(ctx, el, tt));
				}
				return Activator.CreateInstance(type, nonPublic: true);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		static void ApplyElement(Context ctx, XElement el, object instance)
		{
			var name = XAttr(el, "Name");
			if (!string.IsNullOrEmpty(name))
			{
				Register(ctx.ScopeRoot ?? instance, name, instance);
				if (instance is Element e && e.StyleId == null) e.StyleId = name;
			}
			if (ctx.ScopeRoot == null) ctx.ScopeRoot = instance;
			ctx.Ancestors.Add(instance);
			try
			{
				// Only a Style whose TargetType is exactly the element's own type is applied here,
				// and only once while loading. Xamarin.Forms also applies an implicit style marked
				// ApplyToDerivedTypes to subclasses of its TargetType.
				if (instance is VisualElement ve && !ve.IsSet(VisualElement.StyleProperty)
					&& TryFindResource(ctx, instance.GetType().FullName, out var implicitStyle) && implicitStyle is Style st && st.TargetType == instance.GetType())
					ve.Style = st;
				foreach (var attr in el.Attributes())
				{
					// Every x: attribute is skipped here and only x:Name, x:Key, x:TypeArguments
					// and x:Arguments are read elsewhere, so x:FactoryMethod has no effect in this
					// stub. Xamarin.Forms uses x:FactoryMethod to create the object.
					if (attr.IsNamespaceDeclaration || IsX(attr.Name.Namespace)) continue;
					if (instance is Style && attr.Name.LocalName == "TargetType") continue;
					try { ApplyAttribute(ctx, el, instance, attr); }
					catch (XamlParseException) { throw; }
					catch (Exception ex) { throw Fail(ctx, attr, attr.Name.LocalName + "=\"" + attr.Value + "\": " + ex.Message, ex); }
				}
				if (!el.Elements().Any())
				{
					string text = string.Concat(el.Nodes().OfType<XText>().Select(n => n.Value)).Trim();
					if (text.Length > 0)
					{
						var cp = ContentProperty(instance.GetType()) ?? throw Fail(ctx, el, instance.GetType().Name + " takes no text content");
						SetMember(ctx, el, instance, cp, text);
					}
				}
				foreach (var child in el.Elements())
				{
					if (IsX(child.Name.Namespace) && child.Name.LocalName == "Arguments") continue;
					try
					{
						if (IsPropertyElement(child)) ApplyPropertyElement(ctx, instance, child);
						else AddContent(ctx, child, instance, CreateValue(ctx, child));
					}
					catch (XamlParseException) { throw; }
					catch (Exception ex) { throw Fail(ctx, child, ex.Message, ex); }
				}
			}
			finally { ctx.Ancestors.RemoveAt(ctx.Ancestors.Count - 1); }
		}

		static string ContentProperty(Type t) => t.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

		static void AddContent(Context ctx, XElement childEl, object instance, object value)
		{
			if (instance is ResourceDictionary rd) { AddResource(ctx, childEl, rd, value); return; }
			var cp = ContentProperty(instance.GetType());
			if (cp == null)
			{
				if (TryAddToCollection(instance, value)) return;
				throw Fail(ctx, childEl, instance.GetType().Name + " has no content property");
			}
			var pi = BindingExpression.FindProperty(instance.GetType(), cp);
			if (pi != null && IsCollection(pi.PropertyType) && !pi.PropertyType.IsInstanceOfType(value))
			{
				var coll = pi.GetValue(instance);
				if (coll != null && TryAddToCollection(coll, value)) return;
			}
			SetMember(ctx, childEl, instance, cp, value);
		}

		static void AddResource(Context ctx, XElement childEl, ResourceDictionary rd, object value)
		{
			var key = XAttr(childEl, "Key");
			if (key != null) { rd[key] = value; return; }
			if (value is Style s) { rd.Add(s); return; }
			if (value is ResourceDictionary m) { rd.MergedDictionaries.Add(m); return; }
			throw Fail(ctx, childEl, "resource without x:Key");
		}

		static bool IsCollection(Type t) => t != typeof(string) && typeof(IEnumerable).IsAssignableFrom(t);

		static bool TryAddToCollection(object coll, object item)
		{
			var add = coll.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(m => m.Name == "Add" && m.GetParameters().Length == 1)
				.OrderBy(m => m.GetParameters()[0].ParameterType == typeof(object) ? 1 : 0)
				.FirstOrDefault(m => item == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(item) || item is string);
			if (add == null)
			{
				foreach (var itf in coll.GetType().GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(ICollection<>)))
				{
					var et = itf.GetGenericArguments()[0];
					if (item == null || et.IsInstanceOfType(item) || item is string)
					{
						itf.GetMethod("Add").Invoke(coll, new[] { ValueConverter.ConvertTo(item, et) });
						return true;
					}
				}
				if (coll is IList l) { l.Add(item); return true; }
				return false;
			}
			add.Invoke(coll, new[] { ValueConverter.ConvertTo(item, add.GetParameters()[0].ParameterType) });
			return true;
		}

		static void ApplyPropertyElement(Context ctx, object instance, XElement pel)
		{
			var local = pel.Name.LocalName;
			int dot = local.LastIndexOf('.');
			var ownerName = local.Substring(0, dot);
			var prop = local.Substring(dot + 1);
			var owner = ResolveType(ctx, pel.Name.Namespace, ownerName, pel);
			var children = pel.Elements().ToList();
			if (!owner.IsAssignableFrom(instance.GetType()))
			{
				var abp = BindableProperty.Find(owner, prop) ?? throw Fail(ctx, pel, "no attached property " + local);
				object v = children.Count == 0 ? (object)pel.Value.Trim() : CreateValue(ctx, children[0]);
				((BindableObject)instance).SetValue(abp, v is string s ? ValueConverter.FromString(s, abp.ReturnType) : v);
				return;
			}
			if (children.Count == 0)
			{
				var text = pel.Value.Trim();
				if (text.Length > 0) SetMember(ctx, pel, instance, prop, text);
				return;
			}
			var pi = BindingExpression.FindProperty(instance.GetType(), prop);
			var bp = BindableProperty.Find(instance.GetType(), prop);
			Type ptype = pi?.PropertyType ?? bp?.ReturnType ?? throw Fail(ctx, pel, "no property " + prop + " on " + instance.GetType().Name);
			object current = pi != null && pi.CanRead ? pi.GetValue(instance) : null;
			bool writable = (pi != null && pi.GetSetMethod(true) != null) || bp != null;
			if (current is ResourceDictionary crd && !(children.Count == 1 && children[0].Name.LocalName == "ResourceDictionary"))
			{
				foreach (var c in children) AddResource(ctx, c, crd, CreateValue(ctx, c));
				return;
			}
			if (children.Count == 1)
			{
				var v = CreateValue(ctx, children[0]);
				if (writable && (v == null || ptype.IsInstanceOfType(v) || !IsCollection(ptype) || current == null))
				{
					SetMember(ctx, pel, instance, prop, v);
					return;
				}
				if (current != null && TryAddToCollection(current, v)) return;
				SetMember(ctx, pel, instance, prop, v);
				return;
			}
			if (current == null) throw Fail(ctx, pel, prop + " is not a collection");
			foreach (var c in children)
				if (!TryAddToCollection(current, CreateValue(ctx, c))) throw Fail(ctx, c, "cannot add to " + prop);
		}

		static void ApplyAttribute(Context ctx, XElement el, object instance, XAttribute attr)
		{
			var name = attr.Name.LocalName;
			var value = attr.Value;
			var type = instance.GetType();
			int dot = name.LastIndexOf('.');
			if (dot > 0)
			{
				var ns = attr.Name.Namespace == XNamespace.None ? el.GetDefaultNamespace() : attr.Name.Namespace;
				var owner = ResolveType(ctx, ns, name.Substring(0, dot), el);
				var prop = name.Substring(dot + 1);
				if (!owner.IsAssignableFrom(type))
				{
					var abp = BindableProperty.Find(owner, prop) ?? throw Fail(ctx, attr, "no attached property " + name);
					var bo = (BindableObject)instance;
					var v = IsMarkup(value) ? EvaluateMarkup(ctx, el, value) : value;
					if (v is Binding b) bo.SetBinding(abp, b);
					else bo.SetValue(abp, v is string s ? ValueConverter.FromString(s, abp.ReturnType) : v);
					return;
				}
				name = prop;
			}
			var ev = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
			if (ev != null) { WireEvent(ctx, attr, instance, ev, value); return; }
			object val = IsMarkup(value) ? EvaluateMarkup(ctx, el, value) : value;
			SetMember(ctx, attr, instance, name, val, el);
		}

		static void WireEvent(Context ctx, XObject at, object instance, EventInfo ev, string methodName)
		{
			var handlerType = ev.EventHandlerType;
			for (var t = ctx.Root.GetType(); t != null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == methodName))
				{
					var d = Delegate.CreateDelegate(handlerType, ctx.Root, m, false);
					if (d != null) { ev.AddEventHandler(instance, d); return; }
				}
			}
			throw Fail(ctx, at, "no method " + methodName + " matching " + ev.Name + " (" + handlerType.Name + ") on " + ctx.Root.GetType().FullName);
		}

		// Sets a property from a XAML value (string to convert, object, or {Binding}).
		static void SetMember(Context ctx, XObject at, object instance, string name, object value, XElement el = null)
		{
			var type = instance.GetType();
			var pi = BindingExpression.FindProperty(type, name);
			var bp = BindableProperty.Find(type, name);
			if (pi == null && bp == null) throw Fail(ctx, at, "no property, event or attached property " + name + " on " + type.Name);
			var ptype = pi?.PropertyType ?? bp.ReturnType;
			if (value is Binding binding && !typeof(BindingBase).IsAssignableFrom(ptype))
			{
				if (!(instance is BindableObject bo)) throw Fail(ctx, at, "{Binding} on " + type.Name + " which is not bindable");
				if (bp != null) bo.SetBinding(bp, binding);
				else bo.SetBinding(pi, binding);
				return;
			}
			if (value is string s)
			{
				if (ptype == typeof(Type)) value = ResolveTypeName(ctx, el ?? at.Parent ?? (XElement)at, s);
				else if (ptype == typeof(BindableProperty)) value = ResolveBindableProperty(ctx, (XElement)(at as XAttribute)?.Parent ?? el, s);
				else value = ValueConverter.FromString(s, ptype);
			}
			else value = ValueConverter.ConvertTo(value, ptype);
			if (pi != null && pi.GetSetMethod(true) != null) pi.SetValue(instance, value);
			else if (bp != null) ((BindableObject)instance).SetValue(bp, value);
			else throw Fail(ctx, at, name + " is read-only on " + type.Name);
		}

		// Setter Property="Name" (or "Type.Name"): the BindableProperty on the enclosing Style's TargetType.
		static BindableProperty ResolveBindableProperty(Context ctx, XElement el, string s)
		{
			int dot = s.LastIndexOf('.');
			Type owner;
			if (dot > 0) owner = ResolveTypeName(ctx, el, s.Substring(0, dot));
			else owner = ctx.Ancestors.OfType<Style>().LastOrDefault()?.TargetType ?? throw Fail(ctx, el, "Setter outside a Style");
			return BindableProperty.Find(owner, dot > 0 ? s.Substring(dot + 1) : s) ?? throw Fail(ctx, el, "no bindable property " + s + " on " + owner.Name);
		}

		// ---------------- markup extensions ----------------

		static bool IsMarkup(string v) => v.StartsWith("{", StringComparison.Ordinal) && !v.StartsWith("{}", StringComparison.Ordinal);

		static List<string> SplitTopLevel(string s)
		{
			var parts = new List<string>();
			int depth = 0, start = 0;
			bool quote = false;
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\'') quote = !quote;
				else if (!quote && c == '{') depth++;
				else if (!quote && c == '}') depth--;
				else if (!quote && depth == 0 && c == ',') { parts.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
			}
			parts.Add(s.Substring(start).Trim());
			return parts;
		}

		static object EvaluateMarkup(Context ctx, XElement el, string markup)
		{
			var inner = markup.Trim();
			inner = inner.Substring(1, inner.Length - 2).Trim();
			int sp = 0;
			while (sp < inner.Length && !char.IsWhiteSpace(inner[sp]) && inner[sp] != ',') sp++;
			var ext = inner.Substring(0, sp);
			var rest = inner.Substring(sp).Trim().TrimStart(',').Trim();
			var positional = new List<string>();
			var named = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			if (rest.Length > 0)
				foreach (var part in SplitTopLevel(rest))
				{
					int eq = part.IndexOf('=');
					int br = part.IndexOf('{');
					if (eq > 0 && (br < 0 || eq < br)) named[part.Substring(0, eq).Trim()] = Unquote(part.Substring(eq + 1).Trim());
					else positional.Add(Unquote(part));
				}
			string Arg(string key) => named.TryGetValue(key, out var v) ? v : positional.FirstOrDefault();
			object Val(string v) => v != null && IsMarkup(v) ? EvaluateMarkup(ctx, el, v) : v;
			var local = ext.Contains(":") ? ext.Substring(ext.IndexOf(':') + 1) : ext;
			switch (local)
			{
				// In this stub, DynamicResource is looked up once, just like StaticResource, and a
				// missing key throws. In Xamarin.Forms, a DynamicResource reference keeps
				// following later changes to that key, and a missing key leaves the property unset
				// instead of failing.
				case "StaticResource":
				case "DynamicResource":
				{
					var key = Arg("Key");
					if (TryFindResource(ctx, key, out var res)) return res;
					throw Fail(ctx, el, "StaticResource not found for key " + key);
				}
				case "Null":
				case "NullExtension":
					return null;
				// Only Path, Mode, Converter, ConverterParameter, StringFormat and Source are read
				// here, and any other named argument is dropped without error. Xamarin.Forms'
				// Binding extension also honours FallbackValue and TargetNullValue.
				case "Binding":
				{
					var b = new Binding { Path = Arg("Path") };
					if (named.TryGetValue("Mode", out var mode)) b.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), mode, true);
					if (named.TryGetValue("Converter", out var conv)) b.Converter = (IValueConverter)Val(conv);
					if (named.TryGetValue("ConverterParameter", out var cp)) b.ConverterParameter = Val(cp);
					if (named.TryGetValue("StringFormat", out var sf)) b.StringFormat = sf;
					if (named.TryGetValue("Source", out var src)) b.Source = Val(src);
					return b;
				}
				case "Static":
				{
					var member = Arg("Member");
					int dot = member.LastIndexOf('.');
					var t = ResolveTypeName(ctx, el, member.Substring(0, dot));
					var mname = member.Substring(dot + 1);
					var f = t.GetField(mname, BindingFlags.Public | BindingFlags.Static);
					if (f != null) return f.GetValue(null);
					var p = t.GetProperty(mname, BindingFlags.Public | BindingFlags.Static);
					if (p != null) return p.GetValue(null);
					throw Fail(ctx, el, "no static member " + member);
				}
				case "Type":
					return ResolveTypeName(ctx, el, Arg("TypeName"));
				case "Reference":
					return FindByName(ctx.ScopeRoot, Arg("Name")) ?? throw Fail(ctx, el, "x:Reference " + Arg("Name") + " not found");
				// Only the extensions named in this switch are known, and any other name throws.
				// Xamarin.Forms also resolves a markup extension class by its name (for example a
				// custom IMarkupExtension in a clr-namespace) and uses its ProvideValue.
				default:
					throw Fail(ctx, el, "markup extension {" + ext + "} is not supported");
			}
		}

		static string Unquote(string s) => s.Length >= 2 && s[0] == '\'' && s[s.Length - 1] == '\'' ? s.Substring(1, s.Length - 2) : s;

		// Resources in scope: the elements being built (innermost first), then the Application's.
		static bool TryFindResource(Context ctx, string key, out object value)
		{
			for (int i = ctx.Ancestors.Count - 1; i >= 0; i--)
			{
				var a = ctx.Ancestors[i];
				if (a is ResourceDictionary rd && rd.TryGetValue(key, out value)) return true;
				if (a is VisualElement ve && ve.HasResources && ve.Resources.TryGetValue(key, out value)) return true;
				if (a is Application app && app.HasResources && app.Resources.TryGetValue(key, out value)) return true;
			}
			for (var e = ctx.Ancestors.OfType<Element>().FirstOrDefault()?.Parent; e != null; e = e.Parent)
			{
				if (e is VisualElement ve && ve.HasResources && ve.Resources.TryGetValue(key, out value)) return true;
			}
			var cur = Application.Current;
			if (cur != null && cur.HasResources && cur.Resources.TryGetValue(key, out value)) return true;
			value = null;
			return false;
		}
	}
}
