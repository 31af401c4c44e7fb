/*
 * Builds a page with one button per entry in types, each labelled with the entry's Text, and a
 * BACK button that pops this page without animation. Tapping a button hands that entry to
 * onTypeSelected; the page does not navigate on a choice, so the caller decides what follows.
 */
using System;
using System.Collections.Generic;
using Shared.Controls.Buttons;
using Shared.Controls.Pages;
using Shared.ViewModels.Creation;
using Xamarin.Forms;

namespace Shared.Views.Creation
{
    /// <summary>
    /// The order type prompt: one button a type; a tap hands the choice on.
    /// </summary>
    public class TypeBrowseView : ELRANEXContentPage
    {
        public TypeBrowseView(List<TypeItemViewCellModel> types, Action<TypeItemViewCellModel> onTypeSelected)
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Title = "ORDER TYPE";

            var stack = new StackLayout { Padding = new Thickness(10) };
            foreach (var type in types)
            {
                var button = new Button { Text = type.Text };
                // Each handler captures its own type, because foreach gives a fresh variable on
                // every pass.
                button.Clicked += (s, e) => onTypeSelected(type);
                stack.Children.Add(button);
            }

            var back = new BackButton { HeightRequest = 60 };
            BackCommand = back.Command = new Command(() => Navigation.PopAsync(false));
            Content = new StackLayout { Children = { new ScrollView { Content = stack, VerticalOptions = LayoutOptions.FillAndExpand }, back } };
        }
    }
}
