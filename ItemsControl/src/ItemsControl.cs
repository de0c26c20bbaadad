/*
 * Concrete item-list control that adds nothing to ItemsControlBase.
 */
using Xamarin.Forms;

namespace ItemsControl
{
   public class ItemsControl : ItemsControlBase
   {

   }
}
