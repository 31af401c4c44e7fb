// Stand-in for Syncfusion's SfCarousel (Syncfusion.SfCarousel.XForms): the app only declares the
// xmlns (ItemPDFView.xaml), so this is an empty view that makes the namespace exist.
using Xamarin.Forms;

namespace Syncfusion.SfCarousel.XForms
{
    public class SfCarousel : ContentView
    {
    }
}
