/*
 * Shows one object as this view's content. Setting either the source or the template rebuilds the
 * content from the current values of both, so they can be assigned in any order.
 */
using Xamarin.Forms;

namespace ItemsControl
{
   public class ItemControl : ContentView
   {
      public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create("ItemSource", typeof(object), typeof(ItemsControl), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: ItemSourcePropertyChanged);

      public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: ItemSourcePropertyChanged);

      public object ItemSource
      {
         get { return GetValue(ItemSourceProperty); }
         set { SetValue(ItemSourceProperty, value); }
      }
      public DataTemplate ItemTemplate
      {
         get { return (DataTemplate)GetValue(ItemTemplateProperty); }
         set { SetValue(ItemTemplateProperty, value); }
      }

      private static void ItemSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var source = (ItemControl)bindable;
         source.RegenerateItem();
      }

      private void RegenerateItem()
      {

         // A null source empties the view, whatever the template.
         if (ItemSource != null)
         {
            if (ItemTemplate == null)
            {
               // Without a template the source is shown as its ToString text, so a source of 42
               // gives a label reading "42".
               var textView = new Label();
               textView.Text = ItemSource.ToString();
               Content = textView;

            }
            else
            {
               // The template must create a View or the cast throws; the source becomes its
               // binding context so the template's bindings resolve against it.
               var view = (View)ItemTemplate.CreateContent();
               view.BindingContext = ItemSource;
               Content = view;

            }
         }
         else
         {
            Content = null;
         }
      }
   }
}
