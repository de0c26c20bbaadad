/*
 * Shows a list of items as children of a layout built from a template. Setting the list, the item
 * template or the layout template to a different value runs OnItemsSourceChanged, which discards
 * the old layout and builds a new one holding one child per list item. Editing the same list in
 * place triggers nothing. Subclasses can override GenerateChild to change how each item's view is
 * made, and OnItemsSourceChanged to act before or after the rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ItemsControl
{
   public abstract class ItemsControlBase : ContentView
   {
      public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IList), typeof(ItemsControl), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: ItemsSourcePropertyChanged);

      public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create("ItemTemplate", typeof(DataTemplate), typeof(ItemsControl), defaultValue: null, defaultBindingMode: BindingMode.OneWay, propertyChanged: ItemsSourcePropertyChanged);

      /// <summary>
      /// The default is a StackLayout template, so items stack with no extra setup.
      /// </summary>
      public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create("ItemsLayout", typeof(ControlTemplate), typeof(ItemsControl), new ControlTemplate(typeof(StackLayout)), defaultBindingMode: BindingMode.OneWay, propertyChanged: ItemsSourcePropertyChanged);

      private static void ItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
      {
         var source = (ItemsControlBase)bindable;
         source.OnItemsSourceChanged(EventArgs.Empty);
      }

      public IList ItemsSource
      {
         get { return (IList)GetValue(ItemsSourceProperty); }
         set { SetValue(ItemsSourceProperty, value); }
      }
      public DataTemplate ItemTemplate
      {
         get { return (DataTemplate)GetValue(ItemTemplateProperty); }
         set { SetValue(ItemTemplateProperty, value); }
      }
      public ControlTemplate ItemsLayout
      {
         get { return (ControlTemplate)GetValue(ItemsLayoutProperty); }
         set { SetValue(ItemsLayoutProperty, value); }
      }

      /// <summary>
      /// Null until the first rebuild sets Content, since default property values raise no change
      /// callback.
      /// </summary>
      public Layout<View> ItemsLayoutInstance
      {
         get { return (Layout<View>)Content; }
      }

      private void RegenerateItems()
      {
         // With no layout template the previous content is left as it was.
         if (ItemsLayout != null)
         {
            Content = (View)ItemsLayout.CreateContent();
            var layout = (Layout<View>)Content;
            // Cleared so the layout holds only item views, even if its template adds children of
            // its own.
            layout.Children.Clear();

            if (ItemsSource != null)
            {
               foreach (var item in ItemsSource)
               {
                  var child = GenerateChild(item);
                  layout.Children.Add(child);
               }
            }
         }
      }

      protected virtual View GenerateChild(object item)
      {
         View itemView;
         if (ItemTemplate == null)
         {
            itemView = new Label { Text = item.ToString() };
         }
         else
         {
            itemView = (View)ItemTemplate.CreateContent();
            itemView.BindingContext = item;
         }

         return itemView;
      }

      protected virtual void OnItemsSourceChanged(EventArgs e)
      {
         RegenerateItems();
      }
   }
}
