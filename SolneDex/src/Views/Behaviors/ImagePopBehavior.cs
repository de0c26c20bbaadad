/*
 * Makes an attached Image briefly pop larger and back whenever its Source changes after the bound
 * question is answered. Attaching subscribes to the image's PropertyChanged event and detaching
 * unsubscribes, so the handler runs only while attached.
 */
using System;
using System.ComponentModel;
using SolneDex.ViewModels;
using Xamarin.Forms;

namespace SolneDex.Views.Behaviors
{
    class ImagePopBehavior : Behavior<Image>
    {
        protected override void OnAttachedTo(Image bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.PropertyChanged += Bindable_PropertyChanged;
        }
        protected override void OnDetachingFrom(Image bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.PropertyChanged -= Bindable_PropertyChanged;
        }
        private async void Bindable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var image = (Image)sender;
            var viewModel = (QuestionViewModel)image.BindingContext;
            switch (e.PropertyName)
            {
                case nameof(Image.Source):
                    // Skipping while a ScaleTo animation runs keeps rapid source changes from
                    // stacking pops. The awaits run in order, so the image reaches 1.25 before
                    // easing back to 1.
                    if (viewModel.IsAnswered && !image.AnimationIsRunning("ScaleTo"))
                    {
                        await image.ScaleTo(1.25, easing: Easing.CubicOut);
                        await image.ScaleTo(1, easing: Easing.CubicIn);
                    }
                    break;
            }
        }
    }
}
