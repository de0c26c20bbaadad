using System;
using Xamarin.Forms;

namespace SolneDex.Views
{
    class OverlapLayout : Grid
    {
        //Xamarin recommends using AbsoluteLayout instead of prune layouts for this purpose,
        //but it didn't seem to work well.

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            // Throws InvalidCastException if a child that is not a View is added.
            View view = (View)child;
            ColumnDefinitions.Add(new ColumnDefinition()); //Add a column definition to accommodate child
            SetColumn(child, ColumnDefinitions.Count - 1); //Set this child to that column
            // Spanning into the column the next child will get makes each child overlap its
            // successor, each one column further right.
            SetColumnSpan(child, 2); //Span the child across two columns
            view.HorizontalOptions = LayoutOptions.Start; //Force thr child to be on the left
        }
    }
}
