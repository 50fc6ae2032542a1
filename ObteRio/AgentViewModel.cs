/*
 * Builds display data for an agent screen from the shared Session.Content["agent"] entry. It pulls
 * the agent and agency objects out of that wrapper, parses the agent's phone and email lists,
 * which arrive as JSON text inside string fields, and reads the name, website and email arrays.
 * The constructor does all of this at once and then calls SetEmailStack and SetPhonesStack, which
 * need AgentEmailsFull and AgentPhones to be filled first. Those two methods turn the filtered
 * entries into gray Label views.
 */
using System;
using System.Collections.Generic;


using Xamarin.Forms;
using ObteRio.Properties;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Newtonsoft.Json.Linq;

namespace ObteRio
{
    public class AgentViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public RalsavoDictionary<string, object> AgentWrapper { get; private set; }
        public RalsavoDictionary<string, object> Agent { get; private set; }
        public RalsavoDictionary<string, object> Agency { get; private set; }
        public RalsavoDictionary<string, object>[] AgentPhones { get; private set; }
        public RalsavoDictionary<string, object>[] AgentEmailsFull { get; private set; }
        public String[] AgentEmails { get; private set; }
        public String[] AgencyEmails { get; private set; }
        public String AgentName { get; private set; }
        public String AgencyName { get; private set; }
        public String Website { get; private set; }
        public List<View> AgentEmailsStack { get; private set; }
        public List<View> AgentPhonesStack { get; private set; }
        public AgentViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            AgentWrapper = Session.Content["agent"] as RalsavoDictionary<string, object>;
            Agent = (AgentWrapper["agent"] as JObject)?.ToObject<RalsavoDictionary<string, object>>();
            // The "telefonos" field holds a JSON array stored as a string, so it is parsed twice:
            // first into a JArray, then into an array of dictionaries.
            AgentPhones = (JsonConvert.DeserializeObject(Agent["telefonos"] as string) as JArray).ToObject<RalsavoDictionary<string, object>[]>();
            AgentEmailsFull = (JsonConvert.DeserializeObject(Agent["correos_electronicos"] as string) as JArray).ToObject<RalsavoDictionary<string, object>[]>();
            Agency = (AgentWrapper["agency"] as JObject)?.ToObject<RalsavoDictionary<string, object>>();

            AgentEmails = (AgentWrapper["agent_emails"] as JArray).ToObject<string[]>();
            AgencyEmails = (AgentWrapper["agency_emails"] as JArray).ToObject<string[]>();
            AgentName = Agent["nombre"] as string;
            AgencyName = Agency["nombre"] as string;
            Website = Agent["pagina_web"] as string;
            // A missing or empty website is shown as " - " rather than as blank text.
            Website = string.IsNullOrEmpty(Website) ? " - " : Website;
            SetEmailStack();
            SetPhonesStack();
        }
        public void SetEmailStack()
        {
            AgentEmailsStack = new List<View>();
            List<string> onlyAnunciosEmails = new List<string>();
            List<string> onlyAny = new List<string>();
            List<string> show = new List<string>();
            // Only two mail types are collected: "publicidad" and "all", matched
            // case-insensitively by lowering the type first. Entries of any other type, or with no
            // type, are dropped.
            foreach (RalsavoDictionary<string, object> AgentEmail in AgentEmailsFull)
            {
                string tipoMail = (AgentEmail["tipo_mail"] as string)?.ToLower();
                if ("publicidad".Equals(tipoMail))
                {
                    onlyAnunciosEmails.Add(AgentEmail["email"] as string);
                }
                else if ("all".Equals(tipoMail))
                {
                    onlyAny.Add(AgentEmail["email"] as string);
                }
            }
            // The "publicidad" emails take priority over the "all" ones. For example, one
            // "publicidad" entry and two "all" entries produce one label. With no "publicidad"
            // entry, both "all" entries are shown.
            if (onlyAnunciosEmails.Count > 0)
            {
                show = onlyAnunciosEmails;
            }
            else
            {
                show = onlyAny;
            }
            foreach (string email in show)
            {
                AgentEmailsStack.Add(new Label()
                {
                    Text = email,
                    TextColor = (Color)Resource("GrayTextColor")
                });
            }
        }
        public void SetPhonesStack()
        {
            AgentPhonesStack = new List<View>();
            foreach (RalsavoDictionary<string, object> AgentPhone in AgentPhones)
            {
                // Phones whose type is exactly "Personal", "personal", "Movil" or "movil" are
                // hidden. Every other type, including other spellings, becomes a label.
                if (!(AgentPhone["tipo"].Equals("Personal") || AgentPhone["tipo"].Equals("personal") || AgentPhone["tipo"].Equals("Movil") || AgentPhone["tipo"].Equals("movil")))
                {
                    AgentPhonesStack.Add(new Label()
                    {
                        Text = AgentPhone["telefono"] as string,
                        TextColor = (Color) Resource("GrayTextColor")
                    });
                }
            }
        }
    }
}
