using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using HRMSServices.HRServices;
using HRMS.Services;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Services;
using HRMS.ServiceLayer.ServiceClasses;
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
