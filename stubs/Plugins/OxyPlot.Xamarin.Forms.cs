// Stands in for OxyPlot.Xamarin.Forms: the Xamarin.Forms.Color -> OxyPlot.OxyColor conversion and the PlotView that
// shows a plot model (the plot model itself is the real OxyPlot.Core package; nothing is drawn).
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

	public class PlotView : global::Xamarin.Forms.View
	{
		public static readonly global::Xamarin.Forms.BindableProperty ModelProperty =
			global::Xamarin.Forms.BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(PlotView));

		public PlotModel Model
		{
			get { return (PlotModel)GetValue(ModelProperty); }
			set { SetValue(ModelProperty, value); }
		}
	}
}
