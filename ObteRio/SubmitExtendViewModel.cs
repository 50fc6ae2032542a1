/*
 * Builds the data and Xamarin.Forms views for a page showing the Policy held in the session under
 * "policy". The constructor copies the policy's number, option and formatted dates and computes
 * the day count between them. It then calls MembersLayout, which turns each raw member dictionary
 * into a PolicyMember plus a matching label stack. AmendmentAndExclusionsLayout builds one stack
 * per amendment and per exclusion, and it looks up exclusion members in MembersList, so it needs
 * MembersLayout to have run first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;


namespace ObteRio
{
    public class SubmitExtendViewModel : BaseViewModel
    {
        /// <summary>
        /// Copied from Session once, in the constructor, and not updated if the session value
        /// changes later.
        /// </summary>
        public bool ImBeautiful { get; set; }
        public string DEV { get; private set; }

        public Policy Policy { get; private set; }
        public string PolicyNumber { get; private set; }
        public string PolicyOwner { get; private set; }
        public string PolicyAgentName { get; private set; }
        public string PolicyPlan { get; private set; }
        public string PolicyStatus { get; private set; }
        public string PolicyCoverage { get; private set; }
        public string PolicyOption { get; private set; }
        public string PolicyPayFrequency { get; private set; }
        public string PolicyEffectiveDate { get; private set; }
        public string PolicyYearlyDate { get; private set; }
        public string PolicyNextPay { get; private set; }
        public string PolicyAddress { get; private set; }
        public string PolicyPhone { get; private set; }
        public string PolicyCellphone { get; private set; }
        public string PolicyEmail { get; private set; }
        public string PolicyLanguage { get; private set; }

        /// <summary>
        /// Filled in the same order as MembersStacks, so index i of both lists describes the same
        /// member.
        /// </summary>
        public List<PolicyMember> MembersList { get; private set; }

        //Layout
        public List<View> MembersStacks { get; private set; }
        /// <summary>
        /// Holds the amendment stacks first, in array order, then the exclusion stacks.
        /// </summary>
        public List<View> AmendamendsAndExclusionsStacks { get; private set; }

        //More Details
        public string PolicyEndCoverage { get; private set; }
        /// <summary>
        /// Whole days between the effective date and the end of coverage, stored as text.
        /// </summary>
        public string PolicyTotalDays { get; private set; }

        Style SeparatorStyle { get; set; }
        Style TitleStyle { get; set; }
        Style ContentStyle { get; set; }

        /// <summary>
        /// The trip as the session's policy holds it: number, option, dates, the days from the
        /// start to the end of coverage, and its members.
        /// </summary>
        public SubmitExtendViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            // The session must already hold a Policy under "policy": any other type fails the
            // cast, and a null value makes the reads below throw.
            Policy = (Policy)Session.Content["policy"];
            PolicyNumber = Policy.PolicyNumber;
            PolicyOption = Policy.Option;
            PolicyEffectiveDate = Policy.EffectiveDateFormated;
            PolicyEndCoverage = Policy.EndCoverageFormated;
            // Both strings are parsed with the invariant culture, which reads numeric dates month
            // first, and TimeSpan.Days drops any part of a day. For example, an end of coverage
            // 14.5 days after the effective date gives "14", and an end before the start gives a
            // negative count.
            PolicyTotalDays = (DateTime.Parse(Policy.EndCoverageFormated, CultureInfo.InvariantCulture) - DateTime.Parse(Policy.EffectiveDateFormated, CultureInfo.InvariantCulture)).Days.ToString();
            // Used by the amendment and exclusion labels; MembersLayout sets its label styling
            // inline instead.
            ContentStyle = (Style)Resource("ViewText");
            // Runs last because it reads Policy, which is assigned above.
            MembersLayout();
        }

        private void AmendmentAndExclusionsLayout()
        {
            // A new list on each call, so calling again replaces the stacks instead of appending
            // duplicates.
            AmendamendsAndExclusionsStacks = new List<View>();

            if (Policy != null)
            {
                // Null when there are no amendments, so the separator test below compares against
                // nothing.
                var lastEnmienda = Policy.Enmiendas.Length > 0 ? Policy.Enmiendas[Policy.Enmiendas.Length - 1] : null;

                foreach (PolicyAmendament enmienda in Policy.Enmiendas)
                {
                    // A fresh BoxView for each entry, since a single view instance can sit in only
                    // one layout.
                    BoxView separator = new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, Color = Color.FromHex("#cbcaca"), Margin = new Thickness { Top = 10, Bottom = 10 } };

                    StackLayout enmendaStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout row = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout row2 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout row3 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };

                    row.Children.Add(new Label { Text = _._("policy_data_no_policy"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                    row.Children.Add(new Label { Text = enmienda.PolicyNumber, Style = ContentStyle });
                    row2.Children.Add(new Label { Text = _._("effective_date"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                    row2.Children.Add(new Label { Text = enmienda.FechaFormated, Style = ContentStyle });
                    row3.Children.Add(new Label { Text = _._("description"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                    row3.Children.Add(new Label { Text = enmienda.Unido, Style = ContentStyle });

                    enmendaStack.Children.Add(row);
                    enmendaStack.Children.Add(row2);
                    enmendaStack.Children.Add(row3);

                    // Adds a divider after every amendment except the last, unless exclusions
                    // follow. For example, two amendments and no exclusions give a divider only
                    // after the first; with one exclusion, both amendments get one.
                    if (lastEnmienda != enmienda || Policy.Exclusiones.Length > 0)
                        enmendaStack.Children.Add(separator);

                    AmendamendsAndExclusionsStacks.Add(enmendaStack);
                }

                // The last exclusion, or null when the array is empty.
                var lastExclution = Policy.Exclusiones.Length > 0 ? Policy.Exclusiones[Policy.Exclusiones.Length - 1] : null;

                foreach (PolicyExclusion exclusion in Policy.Exclusiones)
                {
                    BoxView separator = new BoxView { HeightRequest = 1, HorizontalOptions = LayoutOptions.Fill, Color = Color.FromHex("#cbcaca"), Margin = new Thickness { Top = 10, Bottom = 10 } };

                    StackLayout exclusionesStack = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout row = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout row2 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                    StackLayout row3 = new StackLayout { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };

                    // Finds the member name by a linear scan of MembersList for the first
                    // ClientNumber equal to the exclusion's Client. If nothing matches, the label
                    // stays empty. MembersList must be non-null here, so MembersLayout has to have
                    // run.
                    string name = "";
                    foreach (PolicyMember item in this.MembersList)
                    {
                        if (item.ClientNumber == exclusion.Client)
                        {
                            name = item.ClientName;
                            break;
                        }
                    }

                    row.Children.Add(new Label { Text = _._("name_of_the_member"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                    row.Children.Add(new Label { Text = name, Style = ContentStyle, FontFamily = Resource("FontRegular").ToString() });
                    row2.Children.Add(new Label { Text = _._("effective_date"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                    row2.Children.Add(new Label { Text = exclusion.FechaFormated, Style = ContentStyle, FontFamily = Resource("FontRegular").ToString() });
                    row3.Children.Add(new Label { Text = _._("description"), Style = (Style)Resource("PolicyViewTitle"), FontFamily = Resource("FontBold").ToString() });
                    row3.Children.Add(new Label { Text = exclusion.Description, Style = ContentStyle, FontFamily = Resource("FontRegular").ToString() });

                    exclusionesStack.Children.Add(row);
                    exclusionesStack.Children.Add(row2);
                    exclusionesStack.Children.Add(row3);

                    // Unlike amendments, only the final exclusion has no divider, because nothing
                    // follows the exclusions.
                    if (lastExclution != exclusion)
                        exclusionesStack.Children.Add(separator);
                    AmendamendsAndExclusionsStacks.Add(exclusionesStack);
                }
            }
        }

        private void MembersLayout()
        {
            if (Policy != null)
            {
                // Both lists are created only when Policy is set; otherwise they stay null.
                MembersList = new List<PolicyMember>();
                MembersStacks = new List<View>();

                // Each entry of Integrantes is cast to RalsavoDictionary<string, object>, and each
                // field is read by its key.
                foreach (RalsavoDictionary<string, object> item in Policy.Integrantes)
                {
                    // The as string casts yield null for any value that is not a string rather
                    // than throwing. SegmentCode is the only field passed through _._ before it is
                    // stored.
                    var member = new PolicyMember
                    {
                        AgentNumber = item["agent_number"] as string,
                        PolicyNumber = item["policy_number"] as string,
                        ClientNumber = item["client_number"] as string,
                        ClientName = item["client_name"] as string,
                        SegmentCode = _._(item["segment_code"] as string),
                        Gender = item["gender"] as string,
                        BillStatus = item["bill_status"] as string,
                        BirthDate = item["birth_date"] as string,
                        EndDate = item["end_date"] as string,
                        EffectiveDate = item["effective_date"] as string,
                        BeginDateFormated = item["begin_date_formated"] as string,
                        EndDateFormated = item["end_date_formated"] as string,
                        BirthDateFormated = item["birth_date_formated"] as string,
                    };

                    MembersList.Add(member);

                    StackLayout stack = new StackLayout { Orientation = StackOrientation.Vertical };
                    stack.Children.Add(new Label { Text = member.ClientName, Style = (Style)Resource("PolicyViewTitle"), TextColor = Color.FromHex("#000000") });
                    stack.Children.Add(new Label { Text = _._("policy_data_relation"), Style = (Style)Resource("PolicyViewTitle") });
                    // Value labels take their colour, small named size and regular font directly
                    // rather than a shared style.
                    stack.Children.Add(new Label { Text = member.SegmentCode, TextColor = (Color)Resource("PrimaryColor"), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), FontFamily = Resource("FontRegular").ToString() });
                    stack.Children.Add(new Label { Text = _._("policy_data_birthday"), Style = (Style)Resource("PolicyViewTitle") });
                    stack.Children.Add(new Label { Text = member.BirthDateFormated, TextColor = (Color)Resource("PrimaryColor"), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), FontFamily = Resource("FontRegular").ToString() });
                    stack.Children.Add(new Label { Text = _._("policy_data_gender"), Style = (Style)Resource("PolicyViewTitle") });
                    stack.Children.Add(new Label { Text = member.Gender, TextColor = (Color)Resource("PrimaryColor"), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), FontFamily = Resource("FontRegular").ToString() });
                    stack.Children.Add(new Label { Text = _._("policy_data_end_coverage"), Style = (Style)Resource("PolicyViewTitle") });
                    // An end date of "00/00/0000" is shown as " - ", so a member without a real
                    // end date displays a dash.
                    stack.Children.Add(new Label { Text = member.EndDateFormated != "00/00/0000" ? member.EndDateFormated : " - ", TextColor = (Color)Resource("PrimaryColor"), FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)), FontFamily = Resource("FontRegular").ToString() });

                    // Added right after MembersList.Add, keeping the two lists aligned one to one.
                    MembersStacks.Add(stack);
                }
            }
        }
    }
}
