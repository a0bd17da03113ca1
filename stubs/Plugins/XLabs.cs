// Stands in for XLabs.Forms (XLabs.Forms.Controls): the Separator line view (nothing is drawn).
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
	/// <summary>
	/// Only Solid exists in this stub; XLabs also defines Dotted and Dashed.
	/// </summary>
	public enum StrokeType
	{
		Solid
	}

	public class Separator : View
	{
		public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(Separator), Color.Default);
		public static readonly BindableProperty ThicknessProperty = BindableProperty.Create(nameof(Thickness), typeof(double), typeof(Separator), 1.0);
		public static readonly BindableProperty StrokeTypeProperty = BindableProperty.Create(nameof(StrokeType), typeof(StrokeType), typeof(Separator), StrokeType.Solid);

		public Color Color
		{
			get { return (Color)GetValue(ColorProperty); }
			set { SetValue(ColorProperty, value); }
		}

		public double Thickness
		{
			get { return (double)GetValue(ThicknessProperty); }
			set { SetValue(ThicknessProperty, value); }
		}

		public StrokeType StrokeType
		{
			get { return (StrokeType)GetValue(StrokeTypeProperty); }
			set { SetValue(StrokeTypeProperty, value); }
		}
	}
}
