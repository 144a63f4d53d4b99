/*
 * Builds a list row template in which each item shows as a tall dark button, wrapped in a stack
 * layout and a view cell, and clicks go to ImgSelected.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace TalbeLia;

public partial class MainPage : ContentPage
{
    private DataTemplate CreateItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var button = new Button
            {
                HeightRequest = 200d,
                BackgroundColor = Color.FromArgb("#313131")
            };
            // The "." path binds CommandParameter to the row's item itself, so the click handler
            // can tell rows apart through the sender button.
            button.SetBinding(Button.CommandParameterProperty, ".");
            button.Clicked += ImgSelected;

            var stackLayout = new StackLayout();
            stackLayout.Children.Add(button);

            var viewCell = new ViewCell
            {
                View = stackLayout
            };
            return viewCell;
        });
    }
}
