// Stand-in of the phone's screen: starts the server stand-in (unless HRMS_URL names one) and the HRMS app,
// prints the current page after every command and reads one command a line from standard input.
// Settings: `--name value` arguments or environment variables HRMS_NAME (README: "Run the app").
using System.Globalization;
using Xamarin.Forms.Headless;

namespace HRMS.Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			for (int i = 0; i + 1 < args.Length; i += 2)
				Environment.SetEnvironmentVariable("HRMS_" + args[i].TrimStart('-').ToUpperInvariant(), args[i + 1]);
			using var server = Bootstrap.StartServer();
			Bootstrap.Start();
			Print();
			string line;
			while (!Bootstrap.Closed && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line == "" || line.StartsWith("#"))
					continue;
				Console.WriteLine("> " + line);
				if (line == "quit")
					break;
				try
				{
					Run(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("! " + e.Message);
				}
				Print();
			}
			return 0;
		}

		static void Print()
		{
			Console.WriteLine(Screen.Describe());
			foreach (string note in Bootstrap.Notes)
				Console.WriteLine("[device] " + note);
			Bootstrap.Notes.Clear();
		}

		// One command of the screen: `type NAME TEXT`, `tap NAME`, `pick NAME INDEX|ITEM`, `date NAME dd/MM/yyyy`,
		// `time NAME HH:mm`, `item LIST INDEX`, `toggle NAME`, `complete NAME`, `pull LIST`, `answer BUTTON`, `back`, `menu`,
		// `set NAME VALUE` (a device setting, e.g. `set ONLINE 0`), `quit`.
		public static void Run(string line)
		{
			string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			string verb = words[0].ToLowerInvariant();
			string name = words.Length > 1 ? words[1] : null;
			string rest = words.Length > 2 ? words[2] : "";
			switch (verb)
			{
				case "type": Screen.Type(name, rest); break;
				case "complete": Screen.Complete(name); break;
				case "tap": Screen.Tap(words.Length > 2 ? name + " " + rest : name); break;
				case "pick":
					if (int.TryParse(rest, out int index)) Screen.Pick(name, index);
					else Screen.Pick(name, rest);
					break;
				case "date": Screen.SetDate(name, DateTime.ParseExact(rest, "dd/MM/yyyy", CultureInfo.InvariantCulture)); break;
				case "time": Screen.SetTime(name, TimeSpan.ParseExact(rest, @"hh\:mm", CultureInfo.InvariantCulture)); break;
				case "item": Screen.TapItem(name, int.Parse(rest)); break;
				case "toggle": Screen.Toggle(name); break;
				case "pull": Screen.Pull(name); break;
				case "answer": Screen.Answer(words.Length > 2 ? name + " " + rest : name); break;
				case "back": Screen.Back(); break;
				case "menu": Screen.Menu(); break;
				case "set": Environment.SetEnvironmentVariable("HRMS_" + name.ToUpperInvariant(), rest); break;
				default: throw new ArgumentException("Unknown command \"" + verb + "\".");
			}
		}
	}
}
