/*
 * Builds the popup's visible content from an array of detail entries. The constructor walks the
 * array once and, for each entry, puts twelve caption/value rows made by Row into one StackLayout,
 * collected in MedicalCaseDetailStacks for the page to bind. Each caption comes from the
 * translation lookup by key, and each value comes straight from the entry. CancelCommand closes
 * the popup passed to the constructor, so that popup must be the page presenting this model.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// View model of the medical case detail popup: one block of caption/value rows per detail
    /// entry, built once in the constructor.
    /// </summary>
    public class MedicalCaseDetailPopupModel : BaseViewModel
    {
        private PopupPage _popup;

        public bool IsRunning { get; private set; }
        public List<View> MedicalCaseDetailStacks { get; private set; } = new List<View>();
        public ICommand CancelCommand { get; private set; }

        public MedicalCaseDetailPopupModel(PopupPage popup, MedicalCaseDetail[] medicalCase)
        {
            _popup = popup;
            // The lambda reads _popup when the command runs and pops it through the popup plugin's
            // navigation extension.
            CancelCommand = new Command(async () => await _popup.Navigation.PopPopupAsync());

            // A null array throws here, and an empty one leaves MedicalCaseDetailStacks empty.
            // Rows are built only once, so later changes to the entries are not shown.
            foreach (MedicalCaseDetail detail in medicalCase)
            {
                // The 10-unit bottom padding separates one entry's block of rows from the next.
                var stack = new StackLayout { Padding = new Thickness(0, 0, 0, 10) };
                stack.Children.Add(Row("medical_case_number", detail.CaseNumber));
                stack.Children.Add(Row("pacient_name", detail.ClientName));
                stack.Children.Add(Row("case_category", detail.NombreCategoria));
                stack.Children.Add(Row("medical_case_status", detail.NombreEstado));
                stack.Children.Add(Row("creation_date", detail.FechaCreacionFormated));
                stack.Children.Add(Row("service_date_desde", detail.ServiceDateFromFormated));
                stack.Children.Add(Row("service_date_to", detail.ServiceDateToFormated));
                stack.Children.Add(Row("provider_name", detail.ProviderName));
                stack.Children.Add(Row("country_of_service", detail.NombrePais));
                stack.Children.Add(Row("diagnosis_code", detail.DiagnosisCode));
                stack.Children.Add(Row("diagnostic", detail.Diagnostic));
                stack.Children.Add(Row("note_type", detail.NombreNote));
                MedicalCaseDetailStacks.Add(stack);
            }
        }

        /// <summary>
        /// The popup has no comment box, so there is nothing to enable or disable.
        /// </summary>
        public void CheckCanComment()
        {
        }

        /// <summary>
        /// Each row stacks the translated caption above the value, using the two styles looked up
        /// from resources. A null value leaves the value label blank.
        /// </summary>
        private View Row(string captionKey, string value)
        {
            return new StackLayout
            {
                Children =
                {
                    new Label { Text = _._(captionKey), Style = (Style)Resource("ClaimDetailText") },
                    new Label { Text = value, Style = (Style)Resource("ClaimDetailTextData") }
                }
            };
        }
    }
}
