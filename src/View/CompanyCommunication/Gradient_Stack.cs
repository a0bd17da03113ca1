/*
 * Empty StackLayout subclass with a constructor that does nothing.
 */
using Xamarin.Forms;

namespace HRMS.View.CompanyCommunication
{
    public class Gradient_Stack : StackLayout
    {
        public Gradient_Stack()
        {
            
        }
    }
}
