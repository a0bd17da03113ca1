/*
 * Sample page that shows a black label above a solid green separator of thickness 100 in a stack
 * layout, wrapped in a scroll view.
 */
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace XLabs.Samples.Pages.Controls
{
    public class SeparatorPage:ContentPage
    {
        public SeparatorPage()
        {
            var stack = new StackLayout();
            var label= new Label(){Text="Separators in stack layout"};
            label.TextColor = Color.Black;
            var sep=new Separator()
                {Color=Color.Green,Thickness = 100};
            sep.StrokeType=StrokeType.Solid;
            stack.Children.Add(label);
            stack.Children.Add(sep);
            this.Content = new ScrollView(){Content=stack};
        }
    }
}
