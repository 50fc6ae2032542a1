/*
 * Fills a popup's view model with agent and agency contact details taken from the session's
 * "agent" entry, and lets the popup close itself. The constructor keeps the popup page, wires
 * CloseCommand to Close, then reads the data at once, so every property holds its value as soon as
 * construction ends. Close pops the popup through the stored page's navigation.
 */
using System;
using System.Windows.Input;
using Newtonsoft.Json.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace ObteRio
{
	public class AgentPopupModel : BaseViewModel
	{
		private PopupPage _agentPopup;

		public string AgentName { get; private set; }
		public string AgencyName { get; private set; }
		public string AgentEmail { get; private set; }
		public string AgencyEmail { get; private set; }
		public string AgencyPhone { get; private set; }
		public string AgencyWebsite { get; private set; }

		public ICommand CloseCommand { get; private set; }

		public AgentPopupModel(PopupPage agentPopup)
		{
			_agentPopup = agentPopup;

            CloseCommand = new Command(async () =>
            {
                await this.Close();
			});
            GetAgentInfo();
		}

        void GetAgentInfo()
		{
			var agentWrapper = this.Session.Content["agent"] as RalsavoDictionary<string, object>;

			// Each wrapper entry is cast to a JSON object or array and converted, giving null when
			// the value is absent or of another type.
			RalsavoDictionary<string, object> _agent = (agentWrapper["agent"] as JObject)?.ToObject<RalsavoDictionary<string, object>>();
			RalsavoDictionary<string, object> _agency = (agentWrapper["agency"] as JObject)?.ToObject<RalsavoDictionary<string, object>>();
			string[] _AgentEmails = (agentWrapper["agent_emails"] as JArray)?.ToObject<string[]>();
			string[] _AgencyEmails = (agentWrapper["agency_emails"] as JArray)?.ToObject<string[]>();

			AgentName = _agent["nombre"] as string;
			AgencyName = _agency["nombre"] as string;
			// Only the first address of each list is shown, so a list of two addresses yields the
			// first; a missing or empty list yields an empty string.
			AgencyEmail = (_AgencyEmails != null && _AgencyEmails.Length > 0 ? _AgencyEmails[ 0 ] : "" );
			AgentEmail = (_AgentEmails != null && _AgentEmails.Length > 0 ? _AgentEmails[ 0 ] : "");
			// The phone is fixed text, not read from the agency data.
			AgencyPhone = "Agency Phone";
			AgencyWebsite = _agency["pagina_web"] as string;
		}

		public async System.Threading.Tasks.Task Close()
		{
			await _agentPopup.Navigation.PopPopupAsync ();
		}



	}
}
