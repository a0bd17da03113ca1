// Stand-in for Xamarin.Forms: the XAML attributes and the namespaces the app imports (Internals, PlatformConfiguration.*), each holding a type.
using System;

namespace Xamarin.Forms.Xaml
{
	public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
	public sealed class XamlCompilationAttribute : Attribute
	{
		public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
		public XamlCompilationOptions XamlCompilationOptions { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class XamlFilePathAttribute : Attribute
	{
		/// <summary>
		/// The parameter here lacks CallerFilePath, so FilePath stays empty unless a path is passed
		/// explicitly. Xamarin.Forms marks this parameter CallerFilePath, so the compiler fills in
		/// the source file path.
		/// </summary>
		public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
		public string FilePath { get; }
	}

	public class XamlParseException : Exception
	{
		public XamlParseException(string message) : base(message) { }
		public XamlParseException(string message, Exception inner) : base(message, inner) { }
	}
}

namespace Xamarin.Forms.Internals
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class PreserveAttribute : Attribute
	{
		public PreserveAttribute() { }
		public PreserveAttribute(bool allMembers, bool conditional) { AllMembers = allMembers; Conditional = conditional; }
		public bool AllMembers;
		public bool Conditional;
	}
}

namespace Xamarin.Forms.PlatformConfiguration
{
	public sealed class Android { }
	public sealed class iOS { }
	public sealed class Windows { }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
	public enum WindowSoftInputModeAdjust { Pan, Resize, Unspecified }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
	public enum UIStatusBarAnimation { None, Slide, Fade }
}

namespace Xamarin.Forms.PlatformConfiguration.WindowsSpecific
{
	public enum ToolbarPlacement { Default, Top, Bottom }
}
