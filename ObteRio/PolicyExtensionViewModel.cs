/*
 * Turns one PolicyExtension into view data: the constructor stores the extension, has
 * MembersLayout convert each member dictionary into a PolicyMember and a matching block of label
 * rows, and then builds a single rider list. MembersLayout reads Extension, so it has to run after
 * that property is set. The member rows and the rider rows are built in code rather than bound
 * from templates. Their styles are looked up by key through Resource.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace ObteRio
{
    public class PolicyExtensionViewModel : BaseViewModel
    {
        /// <summary>
        /// Defaults to false; the constructor then overwrites it with Session.ImBeautiful.
        /// </summary>
        public bool ImBeautiful { get; set; } = false;
        public string DEV { get; private set; } = "FULL";

        public PolicyExtension Extension { get; private set; }
        public string PolicyNumber { get; private set; }
        public string PolicyEffectiveDate { get; private set; }
        public string PolicyLanguage { get; private set; }
        public Country[] Countries { get; set; }
        public string PolicyPrima { get; private set; }
        public string PolicyEndTrip { get; private set; }
        public string PolicyTripCancellation { get; private set; }
        public string PolicyNonMedical { get; private set; }
        public List<PolicyMember> MembersList { get; private set; }
        public List<View> MembersStacks { get; private set; }
        public List<View> RidersStacks { get; private set; }
        /// <summary>
        /// A property initializer, so it holds the clock time when the view model was created and
        /// does not advance afterwards.
        /// </summary>
        public DateTime now { get; set; } = DateTime.Now;
        private Style SeparatorStyle { get; set; }
        private Style TitleStyle { get; set; }
        private Style ContentStyle { get; set; }

        public PolicyExtensionViewModel(PolicyExtension extension)
        {
            // Copied once at construction, so a later change to Session.ImBeautiful does not reach
            // this instance.
            ImBeautiful = Session.ImBeautiful;
            Extension = extension;
            // Called after Extension is assigned because MembersLayout reads the property, not the
            // constructor argument.
            MembersLayout();

            // One row per rider the extension holds (an empty value means absent), or "N/A".
            var riders = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
            // Rider rows are added in a fixed order, trip cancellation first and then non-medical
            // coverage, so the list can hold zero, one or two labels.
            if (!string.IsNullOrEmpty(extension.CancelacionDeViaje))
            {
                riders.Children.Add(new Label { Text = _._("policy_trip_cancellation"), Style = (Style)Resource("ViewText") });
            }
            if (!string.IsNullOrEmpty(extension.CoberturaNoMedica))
            {
                riders.Children.Add(new Label { Text = _._("policy_non_medical"), Style = (Style)Resource("ViewText") });
            }
            // If neither rider field has text, the list still shows one "N/A" row rather than an
            // empty area.
            if (riders.Children.Count == 0)
            {
                riders.Children.Add(new Label { Text = "N/A", Style = (Style)Resource("ViewText") });
            }
            // RidersStacks always ends up with exactly one element, the vertical stack built
            // above, whether it holds real rider rows or the "N/A" row.
            RidersStacks = new List<View> { riders };
        }
        private void MembersLayout()
        {
            // With no extension, nothing is built and MembersList and MembersStacks stay null
            // instead of becoming empty lists.
            if (Extension != null)
            {
                // Both lists are recreated on every call, so repeated calls replace the previous
                // members instead of appending to them.
                MembersList = new List<PolicyMember>();
                MembersStacks = new List<View>();
                // The foreach casts each element explicitly, so an element that is not a
                // RalsavoDictionary<string, Object> throws InvalidCastException.
                foreach (RalsavoDictionary<string, Object> integrante in Extension.Integrantes)
                {
                    // The "as string" casts give null rather than throwing on a wrong type.
                    // SegmentCode is the exception: _._() is called on the cast result, so a null
                    // segment_code goes into _._().
                    PolicyMember miembro = new PolicyMember
                    {
                        PolicyNumber = integrante["policy_number"] as string,
                        ClientNumber = integrante["client_number"] as string,
                        ClientName = integrante["client_name"] as string,
                        SegmentCode = _._(integrante["segment_code"] as string),
                        Gender = integrante["gender"] as string,
                        BillStatus = integrante["bill_status"] as string,
                        BirthDate = integrante["birth_date"] as string,
                        EndDate = integrante["end_date"] as string,
                        EffectiveDate = integrante["effective_date"] as string,
                        BeginDateFormated = integrante["begin_date_formated"] as string,
                        EndDateFormated = integrante["end_date_formated"] as string,
                        BirthDateFormated = integrante["birth_date_formated"] as string,
                        Age = integrante["age"] as string,
                        Passport = integrante["passport"] as string
                    };

                    // The model and its view stack are added in the same iteration, so
                    // MembersList[i] and MembersStacks[i] always describe the same member.
                    MembersList.Add(miembro);

                    // Each member block holds six title/value rows: name, relation, birth date,
                    // age, gender and trip end date. A grey one-unit BoxView follows, with 10
                    // units of margin above and below, as a divider. An end date of "00/00/0000"
                    // is shown as " - ". Spacing is 0, so the gaps come only from each row's
                    // padding.
                    StackLayout ParentStack = new StackLayout()
                    {
                        Children =
                        {
                            new StackLayout()
                            {
                                // In each row the title label comes first and the value label
                                // second, padded 8 left and right and 2 top and bottom.
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label(){Text = _._(@"name_of_the_member"), Style = (Style)Resource("PolicyViewTitle")},
                                    new Label(){Text = miembro.ClientName, Style = (Style)Resource("ViewText")}
                                },
                                Padding = new Thickness(8, 2, 8, 2)
                            },
                            new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label(){Text = _._(@"policy_data_relation"), Style = (Style)Resource("PolicyViewTitle")},
                                    new Label(){Text = miembro.SegmentCode, Style = ((Style)Resource("ViewText"))}
                                },
                                Padding = new Thickness(8, 2, 8, 2)
                            },
                            new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label(){Text = _._(@"policy_data_birthday"), Style = (Style)Resource("PolicyViewTitle")},
                                    new Label(){Text = miembro.BirthDateFormated, Style = (Style)Resource("ViewText")}
                                },
                                Padding = new Thickness(8, 2, 8, 2)
                            },
                            new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label(){Text = _._(@"policy_data_age"), Style = (Style)Resource("PolicyViewTitle")},
                                    new Label(){Text = miembro.Age, Style = (Style)Resource("ViewText")}
                                },
                                Padding = new Thickness(8, 2, 8, 2)
                            },
                            new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label(){Text = _._(@"policy_data_gender"), Style = (Style)Resource("PolicyViewTitle")},
                                    new Label(){Text = miembro.Gender, Style = ((Style)Resource("ViewText"))}
                                },
                                Padding = new Thickness(8, 2, 8, 2)
                            },
                            new StackLayout()
                            {
                                Orientation = StackOrientation.Horizontal,
                                Children =
                                {
                                    new Label(){Text = _._(@"trip_end_date"), Style = (Style)Resource("PolicyViewTitle")},
                                    new Label(){Text = miembro.EndDateFormated != "00/00/0000" ? miembro.EndDateFormated : " - ", Style = (Style)Resource("ViewText")}
                                },
                                Padding = new Thickness(8, 2, 8, 2)
                            },
                            new BoxView()
                            {
                                HeightRequest = 1,
                                HorizontalOptions = LayoutOptions.Fill,
                                Color = Color.FromHex("#cbcaca"),
                                Margin = new Thickness(){Top = 10, Bottom = 10}
                            }
                        },
                        Spacing = 0,
                        Padding = new Thickness(0,0,0,0),
                        VerticalOptions = LayoutOptions.FillAndExpand
                    };

                    // The separator is the last child of each block, so the final member is also
                    // followed by a divider line.
                    MembersStacks.Add(ParentStack);
                }
            }
        }
    }
}
