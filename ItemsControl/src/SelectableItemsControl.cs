using System;
using Xamarin.Forms;

namespace ItemsControl
{
   public class SelectableItemsControl : ItemsControlBase
   {
      public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(object), typeof(SelectableItemsControl), defaultValue: null, defaultBindingMode: BindingMode.TwoWay, propertyChanged: SelectedItemPropertyChanged);

      private static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var source = (SelectableItemsControl)bindable;
         source.UpdateSelection(oldValue, newValue);
      }

      public object SelectedItem
      {
         get { return GetValue(SelectedItemProperty); }
         set { SetValue(SelectedItemProperty, value); }
      }

      protected override View GenerateChild(object item)
      {
         // Templates bind to the wrapper, so they reach the item through Data and the flag through
         // IsSelected.
         var child = base.GenerateChild(new SelectableWrapper(item));
         var itemTapRecognizer = new TapGestureRecognizer();
         itemTapRecognizer.Tapped += ItemTapRecognizer_Tapped;
         child.GestureRecognizers.Add(itemTapRecognizer);
         return child;
      }

      private void ItemTapRecognizer_Tapped(object sender, EventArgs e)
      {
         // This relies on children being in the same order as ItemsSource, one for one.
         SelectedItem = ItemsSource[ItemsLayoutInstance.Children.IndexOf((View)sender)];
      }

      private void UpdateSelection(object oldSelectedObject, object newSelectedObject)
      {
         // With no items source there are no children to flag.
         if (ItemsSource == null)
            return;
         if (oldSelectedObject != null)
         {
            // IndexOf finds the first equal item, so with duplicates only the first child is
            // flagged.
            // While the items source changes, ItemsSource is already the new list but the children
            // are still the old ones, so the index may lie past them.
            var oldChildIndex = ItemsSource.IndexOf(oldSelectedObject);
            if (oldChildIndex != -1 && oldChildIndex < ItemsLayoutInstance.Children.Count)
            {
               (ItemsLayoutInstance.Children[oldChildIndex].BindingContext as SelectableWrapper).IsSelected = false;
            }
         }
         if (newSelectedObject != null)
         {
            var newChildIndex = ItemsSource.IndexOf(newSelectedObject);
            if (newChildIndex != -1)
            {
               (ItemsLayoutInstance.Children[newChildIndex].BindingContext as SelectableWrapper).IsSelected = true;
            }
         }
      }

      protected override void OnItemsSourceChanged(EventArgs e)
      {
         // Cleared before the rebuild so the old child's flag is reset while the old children
         // still exist.
         SelectedItem = null;
         base.OnItemsSourceChanged(e);
      }
   }
}
