// Stands in for OxyPlot.Xamarin.Forms: only the Xamarin.Forms.Color -> OxyPlot.OxyColor conversion (the plot model
// itself is the real OxyPlot.Core package).
using OxyPlot;

namespace OxyPlot.Xamarin.Forms
{
	public static class ExtensionMethods
	{
		public static OxyColor ToOxyColor(this global::Xamarin.Forms.Color color)
		{
			if (color.A < 0)
			{
				return OxyColors.Automatic;
			}
			return OxyColor.FromArgb(ToByte(color.A), ToByte(color.R), ToByte(color.G), ToByte(color.B));
		}

		static byte ToByte(double component)
		{
			return (byte)System.Math.Round(System.Math.Clamp(component, 0, 1) * 255);
		}
	}
}
