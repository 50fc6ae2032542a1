using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObteRio
{
    /// <summary>
    /// Exposes the stored policy's coverage start, plan and deductibles for binding, and the
    /// commands that open the deductible, claim search and claim form pages.
    /// </summary>
    public class ClaimViewModel : BaseViewModel
    {
        public bool ImBeautiful { get; set; }
        public Policy Policy { get; private set; }

        public ICommand AcumuladoCommand { get; private set; }
        public ICommand DetalleReclamoCommand { get; private set; }
        public ICommand SubmitClaimCommand { get; private set; }

        public string dato_inicio_cobertura { get; private set; }
        public string dato_plan { get; private set; }
        public string dato_deducible_in_usa { get; private set; }
        public string dato_deducible_out_usa { get; private set; }
        public string deducibleoroption { get; private set; }
        public string fondo_in_usa { get; private set; }
        public string fondo_out_usa { get; private set; }
        public bool visible_in_usa { get; private set; }
        public bool visible_deductible { get; private set; }
        public int row_in_usa { get; private set; }
        public int row_out_usa { get; private set; }

        public ClaimViewModel()
        {
            ImBeautiful = Session.ImBeautiful;
            AcumuladoCommand = new Command(async () => await Acumulado());
            DetalleReclamoCommand = new Command(async () => await DetallesRelamos());
            SubmitClaimCommand = new Command(async () => await SubmitClaim());
            Policy = (Policy)Session.Content["policy"];
            if (Policy != null)
            {
                dato_inicio_cobertura = Policy.HistoryDateFormated;
                dato_plan = Policy.Plan;
                dato_deducible_in_usa = "$ " + Policy.DeductibleInside;
                dato_deducible_out_usa = "$ " + Policy.DeductibleOutside;
                deducibleoroption = _._("deducible_out_usa");
                // The accumulated deductible is offered only to policies that have a deductible.
                visible_deductible = !string.IsNullOrEmpty(Policy.DeductibleInside) || !string.IsNullOrEmpty(Policy.DeductibleOutside);

                // With the "EUS" exclusion the inside-USA row is hidden and the outside row takes
                // its place, row 2, under the plan; the first shown deductible row is #fafafa.
                if (Policy.ExclusionUSA == "EUS")
                {
                    visible_in_usa = false;
                    row_in_usa = 3;
                    row_out_usa = 2;
                    fondo_in_usa = "#EEECED";
                    fondo_out_usa = "#fafafa";
                }
                else
                {
                    visible_in_usa = true;
                    row_in_usa = 2;
                    row_out_usa = 3;
                    fondo_in_usa = "#fafafa";
                    fondo_out_usa = "#EEECED";
                }
            }
        }

        async Task Acumulado()
        {
            await PageService.PushAsync(new DeductibleView());
        }

        async Task DetallesRelamos()
        {
            await PageService.PushAsync(new ClaimDetailView());
        }

        async Task SubmitClaim()
        {
            await PageService.PushAsync(new SubmitClaimView());
        }
    }
}
