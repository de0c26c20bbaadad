/*
 * Checks the ItemsControl controls and the Debouncer only through what they expose. Each control
 * test builds its controls inside a Phone that the using block disposes, then changes one property
 * at a time and inspects the rebuilt children after each step. The debouncer test counts how many
 * of the handed-in delegates actually ran.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ItemsControl;
using SolneDex.Views;
using Xamarin.Forms;
using Xunit;

namespace SolneDex.Tests
{
    /// <summary>The ItemsControl library, and the debouncer the pages use.</summary>
    public class ControlTests
    {
        /// <summary>
        /// A new template is built on each read. Its label binds Text to Data, so the selection
        /// test expects each child's SelectableWrapper context to expose the item as Data and shows
        /// "b" for the second row.
        /// </summary>
        static DataTemplate NameTemplate => new DataTemplate(() =>
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, "Data");
            return label;
        });

        [Fact]
        public void ItemsControlsBuildAChildPerItemAndItemControlItsContent()
        {
            using (new Phone())
            {
                var items = new ItemsControl.ItemsControl { ItemsSource = new List<string> { "a", "b" } };
                // With no ItemTemplate set, each item is expected to appear as a Label showing its
                // text.
                Assert.Equal(new[] { "a", "b" }, items.ItemsLayoutInstance.Children.Cast<Label>().Select(label => label.Text));
                items.ItemTemplate = new DataTemplate(() => new Entry());
                // Setting a template rebuilds the children, and each Entry's BindingContext is
                // expected to be the raw item itself, not a wrapper.
                Assert.Equal(new object[] { "a", "b" }, items.ItemsLayoutInstance.Children.Select(child => ((Entry)child).BindingContext));
                // Replacing the layout with a Grid must still leave one child per item, two here.
                items.ItemsLayout = new ControlTemplate(typeof(Grid));
                Assert.IsType<Grid>(items.ItemsLayoutInstance);
                Assert.Equal(2, items.ItemsLayoutInstance.Children.Count);

                var item = new ItemControl { ItemSource = 42 };
                // With no template, the ItemControl is expected to show its value as text, so 42
                // becomes "42".
                Assert.Equal("42", ((Label)item.Content).Text);
                item.ItemTemplate = new DataTemplate(() => new Entry());
                Assert.Equal(42, item.Content.BindingContext);
            }
        }

        [Fact]
        public void SelectableItemsControlSelectsOnTapAndFlagsTheWrapper()
        {
            using (new Phone())
            {
                var control = new SelectableItemsControl { ItemTemplate = NameTemplate, ItemsSource = new List<string> { "a", "b", "c" } };
                bool[] Flags() => control.ItemsLayoutInstance.Children.Select(child => ((SelectableWrapper)child.BindingContext).IsSelected).ToArray();
                var second = control.ItemsLayoutInstance.Children[1];
                Assert.Equal("b", ((Label)second).Text);
                // This simulates a tap through the one TapGestureRecognizer that the control is
                // expected to attach to each child.
                second.GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(second);
                Assert.Equal("b", control.SelectedItem);
                Assert.Equal(new[] { false, true, false }, Flags());
                control.SelectedItem = "c";
                Assert.Equal(new[] { false, false, true }, Flags());
                // The new list still contains "c", yet the selection is cleared, so the selection
                // does not carry over to a new source by value.
                control.ItemsSource = new List<string> { "c", "d" };
                Assert.Null(control.SelectedItem);
                Assert.Equal(new[] { false, false }, Flags());
                control.SelectedItem = "d";
                control.ItemsSource = null;
                Assert.Null(control.SelectedItem);
                // A selection made while there is no source is not applied when a list holding
                // that item arrives, so the single "a" row stays unflagged.
                control.SelectedItem = "a";
                control.ItemsSource = new List<string> { "a" };
                Assert.Equal(new[] { false }, Flags());
            }
        }

        [Fact]
        public async Task DebouncerLetsOnlyTheFirstCallThroughUntilReset()
        {
            var debouncer = new Debouncer();
            var calls = 0;
            debouncer.DoOnce(() => calls++);
            debouncer.DoOnce(() => calls++);
            // Once the gate is closed, DoOnce returns null instead of running the delegate.
            Assert.Null(debouncer.DoOnce(() => true));
            // The async form shares the same gate, so it is skipped here and calls stays 1.
            await debouncer.DoOnceAsync(async () => { calls++; await Task.Yield(); });
            Assert.Equal(1, calls);
            // Reset reopens the gate for one call only. The DoOnce that returns true uses that
            // call, which is why a second Reset comes before the async call that brings calls to
            // 2.
            debouncer.Reset();
            Assert.True(debouncer.DoOnce(() => true));
            debouncer.Reset();
            await debouncer.DoOnceAsync(async () => { calls++; await Task.Yield(); });
            Assert.Equal(2, calls);
        }
    }
}
