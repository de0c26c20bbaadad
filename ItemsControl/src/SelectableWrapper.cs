/*
 * Pairs an item with a selection flag whose every assignment, even to the same value, raises
 * PropertyChanged so bound views can react.
 */
using System.ComponentModel;

namespace ItemsControl
{
   public class SelectableWrapper : INotifyPropertyChanged
   {
      public event PropertyChangedEventHandler PropertyChanged;

      bool isSelected;

      public SelectableWrapper(object data)
      {
         Data = data;
      }

      public bool IsSelected
      {
         get { return isSelected; }
         set
         {
            isSelected = value;
            NotifyPropertyChanged("IsSelected");
         }
      }

      /// <summary>
      /// Set once by the constructor; null is accepted.
      /// </summary>
      public object Data
      {
         get;
      }

      private void NotifyPropertyChanged(string propertyName)
      {
         PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
      }
   }
}
