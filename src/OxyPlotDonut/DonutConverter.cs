/*
 * Turns a dictionary of percentages bound from a view into an OxyPlot pie model. Each entry
 * becomes a slice coloured by its position in a fixed colour list. Whatever is left of the full
 * circle is drawn as one more slice in BaseColor. The conversion works in one direction only.
 */
using OxyPlot;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace OxyPlotDonut
{
    public class DonutConverter : IValueConverter
    {
        /// <summary>
        /// Slice colours by entry order. Six are set, so the dictionary can hold at most six
        /// entries before the index runs past the list.
        /// </summary>
        private List<Color> RingColor = new List<Color>();

        public DonutConverter()
        {
            RingColor.Add(Color.FromHex("#4fa411"));
            RingColor.Add(Color.FromHex("#ee3636"));
            RingColor.Add(Color.Aqua);
            RingColor.Add(Color.Maroon);
            RingColor.Add(Color.Purple);
            RingColor.Add(Color.Black);
            BaseColor = Color.Gray;
        }


        public Color BaseColor { get; set; }

        /// <summary>
        /// Returns null for any value that is not a Dictionary&lt;string, double&gt;.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Dictionary<string, double>))
                return null;

            Dictionary<string, double> dicData = (value as Dictionary<string, double>);
            var plotModel = new PlotModel();

            var donut = new PieSeries
            {
                Diameter = 0.8,
                InnerDiameter = 0,
                StrokeThickness = 2.0,
                AngleSpan = 360,
                StartAngle = 270,
                FontSize = 16,
                FontWeight = 700,
                Stroke = Color.Silver.ToOxyColor(),
                InsideLabelColor = Color.White.ToOxyColor(),
                OutsideLabelFormat = "",
                TickRadialLength = 0.0,
                TickHorizontalLength = 0.0
            };

            //Calculate Total
            double sum = 0.0;
            int i = 0;
            foreach (var item in dicData)
            {
                // Values are percentages turned into degrees: 30 becomes 108 degrees, labelled
                // "30%".
                donut.Slices.Add(new PieSlice(item.Value.ToString() + "%", 360 * item.Value / 100) { Fill = RingColor[i].ToOxyColor() });
                i++;
                sum = sum + 360 * item.Value / 100;
            }
            //Plot the remaining space in the base color
            if (sum != 360)
            {
                // With 30 and 45, the slices cover 108 + 162 = 270 degrees, so a 90-degree slice
                // labelled "25%" fills the rest.
                donut.Slices.Add(new PieSlice((((360 - sum) * 100) / 360).ToString() + "%", 360 - sum) { Fill = BaseColor.ToOxyColor() });
            }
            //Plot on top
            plotModel.Series.Add(donut);

            return plotModel;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so bindings using this converter must be one-way.
            throw new NotImplementedException();
        }
    }
}
