using System.Windows;
using Microsoft.Phone.Controls;

namespace ControlsExample
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // The frame the phone navigates to the manifest's start page.
            RootVisual = new PhoneApplicationFrame();
        }
    }
}
