/*
 * Prepares everything a policy detail screen shows, using the policy and country list stored in
 * Session.Content. The constructor copies the policy's fields into display strings and localizes
 * the status, option, language and destination country. It builds the riders block inline, then
 * calls MembersLayout and ExtensionsLayout, which read the same Policy property to build the
 * member and extension blocks as Xamarin.Forms views. Each extension block has a button whose
 * command calls ShowExtension to open that extension's page. All of this runs once, at
 * construction; when the session holds no policy, only ImBeautiful, Countries and the premium
 * visibility flag are set.
 */
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using Xamarin.Forms;

using System.Threading.Tasks;

namespace ObteRio
{
    /// <summary>
    /// Every property is filled in the constructor. Most have private setters, so only this class
    /// assigns them; ImBeautiful, Countries and IsVIsiblePrimaCorriente can also be set from
    /// outside.
    /// </summary>
    public class PolicyTravelViewModel : BaseViewModel
    {
        /// <summary>
        /// This is copied from Session.ImBeautiful once, when the view model is created, so a later
        /// change to the session value does not show here.
        /// </summary>
        public bool ImBeautiful { get; set; }
        /// <summary>
        /// This is set only when a policy is present, and stays null otherwise.
        /// </summary>
        public string DEV { get; private set; }

        /// <summary>
        /// This is the source of every Policy* string below, and both layout builders read it
        /// again. When it is null, all derived properties and view lists stay null.
        /// </summary>
        public Policy Policy { get; private set; }
        public string PolicyNumber { get; private set; }
        public string PolicyOwner { get; private set; }
        public string PolicyAgentName { get; private set; }
        public string PolicyPlan { get; private set; }
        public string PolicyStatus { get; private set; }
        public string PolicyCoverage { get; private set; }
        public string PolicyOption { get; private set; }
        public string PolicyPayFrequency { get; private set; }
        /// <summary>
        /// The three date properties copy already formatted strings from the policy, with no
        /// parsing or reformatting here.
        /// </summary>
        public string PolicyEffectiveDate { get; private set; }
        public string PolicyYearlyDate { get; private set; }
        public string PolicyNextPay { get; private set; }
        public string PolicyAddress { get; private set; }
        public string PolicyPhone { get; private set; }
        public string PolicyCellphone { get; private set; }
        public string PolicyEmail { get; private set; }
        public string PolicyLanguage { get; private set; }
        /// <summary>
        /// Entries are matched by IsoNum against Policy.PaisDestino. Whenever a policy is present
        /// this must be non-null, because the constructor loops over it without a null check.
        /// </summary>
        public Country[] Countries { get; set; }
        public string PolicyMedicalOption { get; private set; }
        public string PolicyEndCoverage { get; private set; }
        public string PolicyCountryResidence { get; private set; }
        public string PolicyCountryDestination { get; private set; }
        /// <summary>
        /// This is built by string concatenation, so an Anuual of "120" gives "US $ 120", and a
        /// null Anuual gives just "US $ ".
        /// </summary>
        public string PolicyPrima { get; private set; }
        public string PolicyTripCancellation { get; private set; }
        public string PolicyNonMedical { get; private set; }

        /// <summary>
        /// This list is filled in step with MembersStacks, so index i in both refers to the same
        /// member.
        /// </summary>
        public List<PolicyMember> MembersList { get; private set; }
        /// <summary>
        /// These view lists are built in code for the page to place. Each view is a new instance,
        /// because a view can sit in only one parent layout.
        /// </summary>
        public List<View> MembersStacks { get; private set; }
        public List<View> ExtensionsStacks { get; private set; }
        public List<View> RidersStacks { get; private set; }

        /// <summary>
        /// This starts true and stays true when Policy is null or the plan is neither CORPORATE nor
        /// AFFINITY.
        /// </summary>
        public bool IsVIsiblePrimaCorriente { get; set; }

        /// <summary>
        /// Construction does all the loading: read session content, copy and localize fields, build
        /// the riders block, map the destination country, then build members and extensions.
        /// </summary>
        public PolicyTravelViewModel() : base()
        {
            ImBeautiful = Session.ImBeautiful;

            // This direct cast throws if the "policy" entry is not a Policy, while a null entry is
            // tolerated and leaves every field unset.
            Policy = (Policy)Session.Content["policy"];
            // Unlike the direct cast above, "as" yields null for a value of the wrong type instead
            // of throwing.
            Countries = Session.Content["countries"] as Country[];
            // The default is set before the null check, so the flag has a defined value even
            // without a policy.
            IsVIsiblePrimaCorriente = true;

            if (Policy != null)
            {
                // This throws if Plan is null. CORPORATE and AFFINITY plans hide the current
                // premium.
                if (Policy.Plan.Contains("CORPORATE") || Policy.Plan.Contains("AFFINITY"))
                {
                    IsVIsiblePrimaCorriente = false;
                }

                // These plain copies have no null checks, so a missing source field leaves the
                // matching display property null.
                PolicyOwner = Policy.ClientName;
                PolicyAgentName = Policy.AgentName;
                PolicyCoverage = Policy.Coverage;
                PolicyOption = Policy.Option;
                PolicyPayFrequency = Policy.BillModeDescription;
                PolicyYearlyDate = Policy.RenewalDateFormated;
                PolicyNextPay = Policy.PaidToDateFormated;
                PolicyAddress = Policy.DireccionTitular;
                // "0" marks a missing phone number and is shown as " - ". A null or empty number
                // is shown as is.
                PolicyPhone = Policy.Telefono != "0" ? Policy.Telefono : " - ";
                PolicyCellphone = Policy.Celular != "0" ? Policy.Celular : " - ";
                PolicyEmail = Policy.ClientEmail;
                PolicyNumber = Policy.PolicyNumber;
                PolicyPlan = Policy.Plan;
                PolicyEffectiveDate = Policy.EffectiveDateFormated;
                // isActive() chooses between the "active" and "inactive" localized strings, so the
                // status always shows in the current language.
                PolicyStatus = Policy.isActive() ? _._("active") : _._("inactive");
                // The medical option is a fixed "100%" and does not depend on the policy.
                PolicyMedicalOption = "100%";
                PolicyEndCoverage = Policy.EndCoverageFormated;
                // The residence country is shown as the raw PaisPoliza value, while the
                // destination further down is looked up by name in Countries.
                PolicyCountryResidence = Policy.PaisPoliza;
                PolicyPrima = "US $ " + Policy.Anuual;

                // An empty string means the rider is absent. A null value counts as present, so it
                // would still get its rider row.
                if (Policy.TripCancellation == "" && Policy.NonMedical == "")
                {
                    // Both branches add exactly one block, so RidersStacks always holds a single
                    // element when a policy is present.
                    RidersStacks = new List<View>();

                    StackLayout subOptionStack = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    StackLayout subHorizontalStack = new StackLayout 
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    // The direct (Style) cast throws if the "ViewText" resource exists but is not
                    // a Style.
                    subHorizontalStack.Children.Add(new Label { Text = "N/A", Style = (Style)Resource("ViewText") });

                    subOptionStack.Children.Add(subHorizontalStack);

                    RidersStacks.Add(subOptionStack);
                }
                else
                {
                    // One vertical block gathers one row per present rider, so with only
                    // NonMedical set, that row appears alone.
                    RidersStacks = new List<View>();

                    StackLayout subOptionStack = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    StackLayout subHorizontalStack1 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    StackLayout subHorizontalStack2 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    if (Policy.TripCancellation != "")
                    {
                        // The row shows only the localized rider name, not the TripCancellation
                        // value itself.
                        subHorizontalStack1.Children.Add(new Label { Text = _._("policy_trip_cancellation"), Style = (Style)Resource("ViewText") });

                        subOptionStack.Children.Add(subHorizontalStack1);
                    }

                    if (Policy.NonMedical != "")
                    {
                        // For example, with TripCancellation "" and NonMedical "Y", the first
                        // check fails, so only this row is added.
                        subHorizontalStack2.Children.Add(new Label { Text = _._("policy_non_medical"), Style = (Style)Resource("ViewText") });

                        subOptionStack.Children.Add(subHorizontalStack2);
                    }

                    RidersStacks.Add(subOptionStack);
                }

                // Options "1" to "4" are replaced by their localized names. Any other value keeps
                // the raw Policy.Option set above.
                switch (Policy.Option)
                {
                    case "1":
                        // The policy_travel_option_N key is built by hand for each case, so a new
                        // option value needs its own case here.
                        PolicyOption = _._("policy_travel_option_1");

                        break;
                    case "2":
                        PolicyOption = _._("policy_travel_option_2");

                        break;
                    case "3":
                        PolicyOption = _._("policy_travel_option_3");

                        break;
                    case "4":
                        PolicyOption = _._("policy_travel_option_4");

                        break;
                    default:
                        break;
                }

                // Without a matching country the destination shows " - " unless the option is "1",
                // where it stays null; a country that does not match never replaces a match.
                foreach (var country in Countries)
                {
                    // String == compares by value. For example, with PaisDestino "840", Option "2"
                    // and Countries [{IsoNum "111"}, {IsoNum "840"}], the first entry sets " - ",
                    // then the match overwrites it. If Countries is empty, the destination stays
                    // null whatever the option.
                    if (country.IsoNum == Policy.PaisDestino)
                    {
                        // Country "840" takes its name from a localized string rather than from
                        // the country list.
                        PolicyCountryDestination = Policy.PaisDestino == "840" ? _._("system_country_840") : country.Name;

                    } else if (Policy.Option != "1" && PolicyCountryDestination == null)
                    {
                        // Once this has been set, the null check keeps later non-matching entries
                        // from writing it again.
                        PolicyCountryDestination = " - ";
                    }                    
                }

                // The language code is used directly as the key of a localized string.
                PolicyLanguage = _._(Policy.Language);

                // This holds an indented JSON dump of the whole policy.
                DEV = JsonConvert.SerializeObject(Policy, Formatting.Indented);

                // Both layouts read Policy, so they run only after it has been loaded and checked
                // for null.
                MembersLayout();
                ExtensionsLayout();
            }
        }

        /// <summary>
        /// This builds one block per trip extension: number, start and end dates, additional days,
        /// premium and a button that opens its details. If there are none, it builds a single "N/A"
        /// block. ExtensionsStacks is only assigned when this runs, so it stays null when Policy is
        /// null.
        /// </summary>
        private void ExtensionsLayout()
        {
            // The list is recreated on each call, so calling this again drops the blocks built
            // before.
            ExtensionsStacks = new List<View>();

            // When called from the constructor this check always passes, because the constructor
            // calls this only inside its own null check.
            if (Policy != null)
            {
                // This throws if Extensiones is null.
                if (Policy.Extensiones.Length > 0)
                {
                    // The ternary's null branch is never reached, because the enclosing check
                    // already requires at least one extension.
                    PolicyExtension lastOne = Policy.Extensiones.Length > 0 ? Policy.Extensiones[Policy.Extensiones.Length - 1] : null;
                    // The counter shows each extension as "# 1", "# 2" and so on, in array order.
                    int counter = 1;

                    // Since C# 5, each iteration gets a fresh foreach variable, so every button's
                    // command captures its own extension and not the last one.
                    foreach (var extension in Policy.Extensiones)
                    {
                        // A separate BoxView is created for each extension, because one view
                        // instance can have only one parent layout.
                        var seperator = new BoxView()
                        {
                            HeightRequest = 1,
                            HorizontalOptions = LayoutOptions.Fill,
                            Color = Color.FromHex("#cbcaca"),
                            Margin = new Thickness
                            {
                                Top = 10,
                                Bottom = 10,
                            }
                        };

                        // Each extension gets its own vertical container. The six rows below are
                        // added to it, and then the separator if one applies.
                        StackLayout subOptionStack = new StackLayout
                        {
                            Orientation = StackOrientation.Vertical,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        StackLayout subHorizontalStack1 = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        StackLayout subHorizontalStack2 = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        StackLayout subHorizontalStack3 = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        StackLayout subHorizontalStack4 = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        StackLayout subHorizontalStack5 = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        StackLayout subHorizontalStack6 = new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                        };

                        // For counter 2 the title reads the localized "extension_number" text
                        // followed by " # 2". Resource("FontBold").ToString() throws if that
                        // resource is null.
                        subHorizontalStack1.Children.Add(new Label { Text = _._("extension_number") + " # " + counter, Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });

                        subHorizontalStack2.Children.Add(new Label { Text = _._("trip_start_date"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                        // Start and end dates come already formatted from the extension and are
                        // shown as is.
                        subHorizontalStack2.Children.Add(new Label { Text = extension.FechaInicioViajeFormated, Style = (Style)Resource("ViewText") });

                        subHorizontalStack6.Children.Add(new Label { Text = _._("trip_end_date"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                        subHorizontalStack6.Children.Add(new Label { Text = extension.FechaFinViajeFormated, Style = (Style)Resource("ViewText") });

                        subHorizontalStack3.Children.Add(new Label { Text = _._("additional_days"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                        // DiasExtension is displayed as text exactly as stored.
                        subHorizontalStack3.Children.Add(new Label { Text = extension.DiasExtension, Style = (Style)Resource("ViewText") });

                        // Only CORPORATE hides the extension premium here, while the constructor
                        // also hides the current premium for AFFINITY plans.
                        if (!Policy.Plan.Contains("CORPORATE"))
                        {
                            subHorizontalStack4.Children.Add(new Label { Text = _._("policy_prima"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                            // The premium text follows the same "US $ " prefix as PolicyPrima, for
                            // example "US $ 45" for a CantTotal of "45".
                            subHorizontalStack4.Children.Add(new Label { Text = "US $ " + extension.CantTotal, Style = (Style)Resource("ViewText") });
                        }


                        subHorizontalStack5.Children.Add(new Label { Text = _._("extension_detail"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString(), VerticalOptions = LayoutOptions.Center });
                        // This 60 by 60 image button runs ShowExtension for the extension captured
                        // in this iteration.
                        subHorizontalStack5.Children.Add(new Button
                        {
                            VerticalOptions = LayoutOptions.Center,
                            WidthRequest = 60,
                            HeightRequest = 60,
                            Command = new Command(async () => await ShowExtension(extension)),
                            Style = Resource("PrimaryButton") as Style,
                            Image = "search.png"
                        });

                        // The number row comes first, followed by start date, then end date from
                        // subHorizontalStack6.
                        subOptionStack.Children.Add(subHorizontalStack1);
                        subOptionStack.Children.Add(subHorizontalStack2);
                        // The row order follows the screen layout (number, start, end, days,
                        // premium, detail), not the order of the variable names.
                        subOptionStack.Children.Add(subHorizontalStack6);
                        subOptionStack.Children.Add(subHorizontalStack3);
                        // This row is always added, but for CORPORATE plans it stays empty, so the
                        // premium is hidden while the row order stays the same.
                        subOptionStack.Children.Add(subHorizontalStack4);
                        subOptionStack.Children.Add(subHorizontalStack5);

                        // Every extension block but the last gets a separator.
                        if (!(lastOne == extension || Policy.Extensiones.Length == 0))
                        {
                            subOptionStack.Children.Add(seperator);
                        }

                        // Blocks are appended in array order, matching the counter shown in each
                        // title.
                        ExtensionsStacks.Add(subOptionStack);

                        counter++;
                    }
                }
                else
                {
                    // With zero extensions, a single "N/A" block is added, so ExtensionsStacks is
                    // never empty when a policy exists.
                    StackLayout subOptionStack = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    StackLayout emptyStack = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    emptyStack.Children.Add(new Label { Text = "N/A", Style = (Style)Resource("ViewText") });
                    subOptionStack.Children.Add(emptyStack);

                    ExtensionsStacks.Add(subOptionStack);
                }
            }
        }

        /// <summary>
        /// This turns each raw member dictionary into a PolicyMember and builds its display block.
        /// MembersList and MembersStacks stay in the same order, one entry per member.
        /// </summary>
        private void MembersLayout()
        {
            // This is only called from the constructor's null-checked branch, so the check always
            // passes there.
            if (Policy != null)
            {
                // Both lists are recreated on each call, which keeps them aligned one to one.
                MembersList = new List<PolicyMember>();
                MembersStacks = new List<View>();

                // Every element of Integrantes must be a RalsavoDictionary<string, object>, or the
                // foreach cast throws.
                foreach (RalsavoDictionary<string, object> integrante in Policy.Integrantes)
                {
                    
                    // "as string" turns any value that is not a string into null, so a numeric
                    // "age" entry, for example, gives a null Age and an empty label. SegmentCode
                    // is passed through _._, so the relation row shows localized text rather than
                    // the raw code.
                    PolicyMember member = new PolicyMember
                    {
                        AgentNumber = integrante["agent_number"] as string,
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


                    // The member is recorded before its block is built, and both lists grow once
                    // per iteration.
                    MembersList.Add(member);

                    // The outer stack has zero spacing and padding, so the gaps between rows come
                    // only from each row's own 8-by-2 padding.
                    StackLayout optionStack = new StackLayout
                    {
                        Padding = new Thickness(0, 0, 0, 0),
                        Spacing = 0,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };

                    StackLayout subHorizontalStack1 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };

                    // Each row pairs a title label with a value label side by side, and the member
                    // rows follow the same pattern.
                    subHorizontalStack1.Children.Add(new Label { Text = _._("name_of_the_member"), Style = (Style)Resource("PolicyViewTitle") });
                    subHorizontalStack1.Children.Add(new Label { Text = member.ClientName, Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack1);

                    // The rows run name, relation, birthday, age, gender, passport and then end
                    // date, which uses subHorizontalStack2 even though it comes last.
                    StackLayout subHorizontalStack3 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };

                    subHorizontalStack3.Children.Add(new Label { Text = _._("policy_data_relation"), Style = (Style)Resource("PolicyViewTitle") });
                    subHorizontalStack3.Children.Add(new Label { Text = member.SegmentCode, Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack3);

                    StackLayout subHorizontalStack4 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };

                    subHorizontalStack4.Children.Add(new Label { Text = _._("policy_data_birthday"), Style = (Style)Resource("PolicyViewTitle") });
                    subHorizontalStack4.Children.Add(new Label { Text = member.BirthDateFormated, Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack4);

                    StackLayout subHorizontalStack5 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };

                    subHorizontalStack5.Children.Add(new Label { Text = _._("policy_data_age"), Style = (Style)Resource("PolicyViewTitle") });
                    subHorizontalStack5.Children.Add(new Label { Text = member.Age, Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack5);


                    StackLayout subHorizontalStack6 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };

                    subHorizontalStack6.Children.Add(new Label { Text = _._("policy_data_gender"), Style = (Style)Resource("PolicyViewTitle") });
                    subHorizontalStack6.Children.Add(new Label { Text = member.Gender, Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack6);


                    StackLayout subHorizontalStack7 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };

                    subHorizontalStack7.Children.Add(new Label { Text = _._("policy_data_passport"), Style = (Style)Resource("PolicyViewTitle") });
                    subHorizontalStack7.Children.Add(new Label { Text = member.Passport, Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack7);

                    StackLayout subHorizontalStack2 = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(8, 2, 8, 2),
                    };
                    // This reuses the "trip_end_date" key that the extension blocks also use for
                    // their end date.
                    subHorizontalStack2.Children.Add(new Label { Text = _._("trip_end_date"), Style = (Style)Resource("PolicyViewTitle") });
                    // "00/00/0000" marks a member with no end date and is shown as " - ".
                    subHorizontalStack2.Children.Add(new Label { Text = member.EndDateFormated != "00/00/0000" ? member.EndDateFormated : " - ", Style = (Style)Resource("ViewText") });

                    optionStack.Children.Add(subHorizontalStack2);


                    // A separator follows every member, the last one included.
                    optionStack.Children.Add(new BoxView()
                    {
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.Fill,
                        Color = Color.FromHex("#cbcaca"),
                        Margin = new Thickness
                        {
                            Top = 10,
                            Bottom = 10,
                        }
                    });

                    // Each member block is added in the same order as Policy.Integrantes.
                    MembersStacks.Add(optionStack);
                }
            }
        }

        /// <summary>
        /// This pushes the details page for the tapped extension onto the navigation stack.
        /// </summary>
        private async Task ShowExtension(PolicyExtension extension)
        {
            // A new PolicyExtensionView is created on each tap, and awaiting the push lets the
            // button's async command finish only after navigation completes.
            await PageService.PushAsync(new PolicyExtensionView(extension));
        }
    }
}
