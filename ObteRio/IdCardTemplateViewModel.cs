/*
 * A view model that copies the session's ImBeautiful flag into a bindable property once, when it
 * is constructed.
 */
using System;
using Xamarin.Forms;

namespace ObteRio
{
    public class IdCardTemplateViewModel : BaseViewModel
    {
        public Boolean ImBeautiful { get; set; }


        public IdCardTemplateViewModel(ContentPage Page)
           :base()
        { 
            ImBeautiful = Session.ImBeautiful;
        }
    }
}
