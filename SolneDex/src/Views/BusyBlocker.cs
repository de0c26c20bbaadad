/*
 * Half-transparent black overlay that is visible only while the bound context's IsReady is false.
 */
using Xamarin.Forms;

namespace SolneDex.Views
{
    public class BusyBlocker : Grid
    {
        public BusyBlocker()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.5);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The converter is looked up in application resources; if that entry is missing, the
            // cast yields null and IsVisible follows IsReady directly.
            SetBinding(IsVisibleProperty, new Binding("IsReady", converter: Application.Current.Resources["InverseBooleanConverter"] as IValueConverter));
        }
    }
}
