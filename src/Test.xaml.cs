/*
 * Xamarin.Forms page whose constructor only builds its XAML-defined content through
 * InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using static HRMS.ServiceLayer.ServiceClasses;
using HRMS.Controls;
namespace HRMS
{
    public partial class Test : ContentPage
    {
        public Test()
        {
            InitializeComponent();
        }
    }
}
