/*
 * Flips an ID card between its front and back images on each click, getting both images from one
 * IdCardViewModel made in the constructor, and shows the txtidcard overlay only on the front.
 */
using System;
using Xamarin.Forms;


namespace ObteRio
{
    public partial class IdCardTemplateView : ContentView
    {
        public IdCardTemplateView()
        {
            InitializeComponent();
           
            cardViewModel = new IdCardViewModel(Page);
            txtidcard.IsVisible = true;
        }

        IdCardViewModel cardViewModel;
        IdCardView Page;
        /// <summary>
        /// True while the front is shown; it starts true to match the overlay made visible in the
        /// constructor.
        /// </summary>
        bool flipcard = true;

        void Onclick(object sender, EventArgs e)
        {
            if (flipcard)
            {
                carta.Source = cardViewModel.changeImageBack();
                flipcard = false;
                // The overlay's visibility is tied to the flag, so it hides on the back and
                // returns with the front.
                txtidcard.IsVisible = flipcard;
            }
            else
            {
                carta.Source = cardViewModel.changeImageFront();
                flipcard = true;
                txtidcard.IsVisible = flipcard;
            }
        }
    }
}
