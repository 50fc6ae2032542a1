/*
 * Shows a card that flips between front and back on each click, asking the view model for the
 * matching image and showing only the text element for that side.
 */
using System;
using Xamarin.Forms;

namespace ObteRio
{
    public partial class IdCardTemplateUSView : ContentView
    {
        private IdCardUSViewModel cardViewModel;
        private IdCardUSView Page;
        /// <summary>
        /// True while the front side is shown; starts true to match the constructor making only the
        /// front text visible.
        /// </summary>
        private bool flipcard = true;

        public IdCardTemplateUSView()
        {
            InitializeComponent();

            cardViewModel = new IdCardUSViewModel(Page);
            txtidcard.IsVisible = true;
            txtidbackcard.IsVisible = false;
        }

        void Onclick(object sender, EventArgs e)
        {
            if (flipcard)
            {
                carta.Source = cardViewModel.changeImageBack();
                flipcard = false;
                txtidcard.IsVisible = flipcard;
                txtidbackcard.IsVisible = true;
            }
            else
            {
                carta.Source = cardViewModel.changeImageFront();
                flipcard = true;
                txtidcard.IsVisible = flipcard;
                txtidbackcard.IsVisible = false;
            }
        }
    }
}
