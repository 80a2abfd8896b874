/*
 * Start page whose only handler pushes DecisionPage onto the navigation stack. It holds no data.
 */
using System;
using Microsoft.Maui.Controls;

namespace NoRegrets
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        private async void OnStartClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DecisionPage());
        }
    }
}
