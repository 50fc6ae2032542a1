/*
 * Chooses the embedded under-construction image for the current language: English and Portuguese
 * each get their own resource, and every other language falls back to the Spanish image.
 */
using System;
using Xamarin.Forms;

namespace ObteRio
{
    public class UnderConstructionViewModel : BaseViewModel
    {
        public ImageSource Construction { get; set; }

        public UnderConstructionViewModel()
        {
            // Compares with Equals, so Current must not be null.
            if (this.LanguageService.Current.Equals(this.LanguageService.EN))
            {
                Construction = ImageSource.FromResource("ObteRio.Resources.Images.Oficial.construction_en_fixed.jpg");
            }
            else if (this.LanguageService.Current.Equals(this.LanguageService.PT))
            {
                Construction = ImageSource.FromResource("ObteRio.Resources.Images.Oficial.construction_pt_fixed.jpg");
            }
            else
            {
                Construction = ImageSource.FromResource("ObteRio.Resources.Images.Oficial.construction_es_fixed.jpg");
            }
        }
    }
}
