using System;
using Xamarin.Forms;

namespace HRMS.MenuController
{
    /// <summary>
    /// A view of the dashboard made in code from its kind ("Button"; anything else gives a Label),
    /// its name, the handler of its tap and its text. objProp is the view.
    /// </summary>
    public class ViewTypeLib
    {
        public string Name { get; private set; }
        public Xamarin.Forms.View objProp { get; private set; }

        public ViewTypeLib(string viewType, string name, EventHandler handler, string text)
        {
            Name = name;
            if (viewType == "Button")
            {
                Button button = new Button { Text = text, StyleId = name };
                if (handler != null)
                {
                    button.Clicked += handler;
                }
                objProp = button;
            }
            else
            {
                objProp = new Label { Text = text, StyleId = name };
            }
        }
    }
}
