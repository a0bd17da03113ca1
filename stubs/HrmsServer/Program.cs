// Part of the stand-in for the HRMS web API: startup, routing helpers and JSON helpers.
using System.Net;
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace HrmsServer
{
	/// <summary>Entry points: the command line (`dotnet run -- --urls http://127.0.0.1:5080`) and <see cref="Start"/> for tests and the host.</summary>
	public static class ServerApp
	{
		/// <summary>Starts the server on <paramref name="url"/> (e.g. http://127.0.0.1:5080) with the seed.json of <paramref name="dataDir"/>
		/// (or the one beside the assembly when null or absent there). Stop it with StopAsync/DisposeAsync.</summary>
		public static WebApplication Start(string url, string dataDir = null)
		{
			var app = Build(new[] { "--urls", url }, dataDir);
			app.StartAsync().GetAwaiter().GetResult();
			return app;
		}

		/// <summary>The address the started server listens on (the real port when started on port 0).</summary>
		public static string Address(WebApplication app)
			=> app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.FirstOrDefault() ?? app.Urls.FirstOrDefault();

		public static WebApplication Build(string[] args, string dataDir = null)
		{
			var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions
			{
				Args = args,
				ContentRootPath = AppContext.BaseDirectory,
			});
			builder.Logging.ClearProviders();
			var app = builder.Build();
			string seed = null;
			if (!string.IsNullOrEmpty(dataDir) && File.Exists(Path.Combine(dataDir, "seed.json"))) seed = Path.Combine(dataDir, "seed.json");
			if (seed == null && File.Exists(Path.Combine(AppContext.BaseDirectory, "seed.json"))) seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
			var store = new Store(seed != null ? File.ReadAllText(seed) : EmbeddedSeed());
			var r = new Routes(app, store);
			Files.MapFiles(r);
			Login.Map(r);
			Applications.Map(r);
			Approvals.Map(r);
			Attendance.Map(r);
			Communication.Map(r);
			Resources.Map(r);
			Travel.Map(r);
			return app;
		}

		/// <summary>The seed.json compiled into the assembly, used when no seed.json file is found.</summary>
		static string EmbeddedSeed()
		{
			using var st = typeof(ServerApp).Assembly.GetManifestResourceStream("seed.json");
			using var rd = new StreamReader(st);
			return rd.ReadToEnd();
		}
	}

	static class Program
	{
		static void Main(string[] args)
		{
			string dataDir = null;
			for (int i = 0; i < args.Length - 1; i++) if (args[i] == "--data") dataDir = args[i + 1];
			var app = ServerApp.Build(args, dataDir);
			app.Run();
		}
	}

	/// <summary>One request: the raw query (values read as sent, see Q), the raw body, the server's own base URL.</summary>
	public class Req
	{
		public Store Store;
		public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public string Body = "";
		public string BaseUrl;

		static readonly HashSet<string> FormEncoded = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "Password", "DeviceId", "OldPassword", "NewPassword" };

		public static async Task<Req> Read(HttpContext ctx, Store store)
		{
			var r = new Req { Store = store, BaseUrl = ctx.Request.Scheme + "://" + ctx.Request.Host.Value };
			string qs = ctx.Request.QueryString.HasValue ? ctx.Request.QueryString.Value.TrimStart('?') : "";
			foreach (var part in qs.Split('&'))
			{
				if (part.Length == 0) continue;
				int eq = part.IndexOf('=');
				string key = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq)).Trim().TrimStart('?');
				string raw = eq < 0 ? "" : part.Substring(eq + 1);
				// Passwords and device ids are form-encoded by the app ('+' for space); other values come as typed (only escaped by the URI).
				string value = FormEncoded.Contains(key) ? WebUtility.UrlDecode(raw) : Uri.UnescapeDataString(raw);
				if (!r.Query.ContainsKey(key)) r.Query[key] = value;
			}
			if (ctx.Request.ContentLength != 0 && (HttpMethods.IsPost(ctx.Request.Method) || HttpMethods.IsPut(ctx.Request.Method)))
			{
				using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
				r.Body = await reader.ReadToEndAsync();
			}
			return r;
		}

		/// <summary>Query value by name (case-insensitive), trimmed; "" when absent.</summary>
		public string Q(string name) => Query.TryGetValue(name, out var v) && v != null ? v.Trim() : "";

		public int Index()
		{
			int.TryParse(Q("index"), out int i);
			return i < 1 ? 1 : i;
		}

		/// <summary>The body as JSON text; a body sent as a JSON string holding JSON is unwrapped once.</summary>
		string JsonBody()
		{
			string b = (Body ?? "").Trim();
			if (b.StartsWith("\""))
				try { var inner = JToken.Parse(b).Value<string>()?.Trim() ?? ""; if (inner.StartsWith("{") || inner.StartsWith("[")) return inner; }
				catch (JsonException) { }
			return b;
		}

		public T BodyAs<T>() where T : class
		{
			string b = JsonBody();
			if (b.Length == 0) return null;
			try { return JsonConvert.DeserializeObject<T>(b, Json.Settings); }
			catch (JsonException) { return null; }
		}

		public JToken BodyToken()
		{
			string b = JsonBody();
			if (b.Length == 0) return null;
			try { return JToken.Parse(b); } catch (JsonException) { return null; }
		}

		public string FileUrl(string name) => BaseUrl + "/files/" + Uri.EscapeDataString(name);
	}

	/// <summary>Registers handlers; every path answers GET and POST, always HTTP 200 with bare JSON.</summary>
	public class Routes
	{
		public readonly WebApplication App;
		public readonly Store Store;
		public Routes(WebApplication app, Store store) { App = app; Store = store; }

		public void On(string path, Func<Req, object> handler)
		{
			App.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext ctx) =>
			{
				var req = await Req.Read(ctx, Store);
				object result;
				try
				{
					lock (Store.Lock) result = handler(req);
				}
				catch (Exception ex)
				{
					result = Fail("Server error: " + ex.Message);
				}
				ctx.Response.StatusCode = 200;
				ctx.Response.ContentType = "application/json; charset=utf-8";
				await ctx.Response.WriteAsync(JsonConvert.SerializeObject(result, Json.Settings));
			});
		}

		public static object Fail(string message) => new { Flag = false, Message = message };
	}

	public static class Json
	{
		/// <summary>Skips the UI-only properties of the response classes (Color, GridLength, ImageSource, Type) both ways.</summary>
		class SkipUiTypes : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				var t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
				if (t.Namespace != null && t.Namespace.StartsWith("Xamarin.Forms") || t == typeof(Type))
				{
					p.Ignored = true;
					p.ShouldSerialize = _ => false;
				}
				return p;
			}
		}

		public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new SkipUiTypes(),
			MissingMemberHandling = MissingMemberHandling.Ignore,
			NullValueHandling = NullValueHandling.Ignore,
			Error = (s, e) => { e.ErrorContext.Handled = true; },
		};
	}
}
