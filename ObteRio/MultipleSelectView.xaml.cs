/*
 * A popup that shows the given name and id pairs as checkable choices; its button closes it and
 * broadcasts the checked items and their joined names through MessagingCenter, keyed by the string
 * passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObteRio
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MultipleSelectView : Rg.Plugins.Popup.Pages.PopupPage
	{
        private ILanguageService LanguageService { get; set; }
        List<MultipleSelect> choices = new List<MultipleSelect>();
        string SelectType;
		public MultipleSelectView (List<StandarObjectList> DataSelect, string select)
		{
			InitializeComponent ();
            this.LanguageService = ObteRio.LanguageService.Instance;
            foreach (var item in DataSelect)
            {
                choices.Add(new MultipleSelect { Text = item.ObjectName, Id = item.ObjectId });
            }
            listView.ItemsSource = choices;
            this.SelectType = select;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopPopupAsync();
            var ElementsSelect = (choices.Where(w => w.IsChecked==true)).ToList();
            string Select = "";

            int i = 0;
            foreach (var item in ElementsSelect)
            {
                Select += item.Text;
                // A separator is added only between names, so checked "A", "B", "C" yield "A, B,
                // C" with no trailing comma.
                if (i < ElementsSelect.Count - 1)
                    Select += ", ";
                i++;
            }
            // When nothing is checked, a translated text is sent instead of an empty string.
            if (Select.Length == 0)
            {
                Select = LanguageService.Translate("msj_select",false);
            }
            // Subscribers must use sender type object and the same key to receive this.
            MessagingCenter.Send<object, string>(ElementsSelect, SelectType, Select);
        }
    }
}
