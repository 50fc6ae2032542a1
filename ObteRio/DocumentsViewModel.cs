/*
 * Backs a documents screen for the policy held in the session. The constructor reads the policy
 * and document set from `Session.Content`, copies per-document visibility flags from a
 * `DocumentValidation`, builds button labels, picks a heading key by company and billing status,
 * and binds one command per button. Most commands end in `DownloadFile`, which asks for
 * confirmation, locks the page, fetches a PDF with the session token and passes the stream to the
 * platform share service. The insurability letter opens a selection popup and the ID card commands
 * push ID card pages instead of downloading.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using System.Windows.Input;

namespace ObteRio
{
    public class DocumentsViewModel : BaseViewModel
    {
        /// <summary>
        /// Document set taken from the session at construction. Every label and every download
        /// reads an entry from it, so the constructor needs it non-null with each entry's `Label`
        /// populated, or it fails partway through.
        /// </summary>
        Documents _documents;

        /// <summary>
        /// Copied once from the session in the constructor and not re-read afterwards.
        /// </summary>
        public bool ImBeautiful { get; set; }
        public ICommand DownloadCartaBienvenidaCommand { get; private set; }
        public ICommand DownloadCartaAsegurabilidadCommand { get; private set; }
        public ICommand DownloadCartaCovidCommand { get; private set; }
        public ICommand DownloadCertificadoCoberturaCommand { get; private set; }
        public ICommand DownloadCertificadoSeguroCommand { get; private set; }
        public ICommand DownloadReciboPagoCommand { get; private set; }
        public ICommand DownloadAvisoPrimaCommand { get; private set; }
        public ICommand DownloadNotaAclaratoriaCommand { get; private set; }
        public ICommand DownloadTarjetasMembresiaCommand { get; private set; }
        public ICommand DownloadTarjetasUSAConvenienceCommand { get; private set; }
        public ICommand DownloadContratoCommand { get; private set; }
        public ICommand DownloadAnexoACommand { get; private set; }
        public ICommand DownloadAnexoBCommand { get; private set; }
        public ICommand DownloadAnexoCCommand { get; private set; }
        public ICommand DownloadAnexoCoberturaPlusCommand { get; private set; }
        public ICommand IdCardApp { get; private set; }
        public ICommand IdCardUSApp { get; private set; }
        /// <summary>
        /// The page whose `IsBusy` flag and back button `DownloadFile` toggles. It is assigned at
        /// the very end of the constructor.
        /// </summary>
        public ContentPage Page { get; private set; }
        public string CartaBienvenidaText { get; set; }
        public string CartaAsegurabilidadText { get; set; }
        public string CartaCovidText { get; set; }
        public string CertificadoCoberturaText { get; set; }
        public string ReciboPagoText { get; set; }
        public string NotaAclaratoriaText { get; set; }
        public string AvisoPrimaText { get; set; }
        public string TarjetasMembresiaText { get; set; }
        public string TarjetasUSAConvenienceText { get; set; }
        public string ContratoText { get; set; }
        public string AnexoAText { get; set; }
        public string AnexoBText { get; set; }
        public string AnexoCText { get; set; }
        public string AnexoCoberturaPlusText { get; set; }
        /// <summary>
        /// Localized heading key chosen in the constructor from `Compania`, `PaisPoliza`,
        /// `BillStatus` and `TipoGrupo`.
        /// </summary>
        public string MyDocuments { get; private set; }
        public string IdCardsVirtualText { get; private set; }
        public Policy Policy { get; private set; }
        /// <summary>
        /// These visibility flags are copied once from `DocumentValidation` in the constructor.
        /// Nothing in this class changes them later.
        /// </summary>
        public bool IsVisibleCartaBienvenida { get; private set; }
        public bool IsVisibleCartaAsegurabilidad { get; private set; }
        public bool IsVisibleCartaCovid { get; private set; }
        public bool IsVisibleCertificadoCobertura { get; private set; }
        public bool IsVisibleNotaAclaratoria { get; private set; }
        public bool IsVisibleAvisoPrima { get; private set; }
        public bool IsVisibleContrato { get; private set; }
        public bool IsVisibleAnexoA { get; private set; }
        public bool IsVisibleAnexoB { get; private set; }
        public bool IsVisibleAnexoC { get; private set; }
        public bool IsVisibleApendice1 { get; private set; }
        public bool IsVisibleAnexoCoberturaPlus { get; private set; }
        public bool IsVisibleTarjetaMembresia { get; private set; }
        public bool IsVisibleTarjetasUSAConvenience { get; private set; }
        public bool IsVisibleReciboPagoVisible { get; private set; }
        public bool IsVisibleIdCardApp { get; private set; }

        public DocumentsViewModel(ContentPage Page, DocumentValidation documentValidation)
        {
            // Session values are read once here, so later session changes do not reach this view
            // model.
            ImBeautiful = Session.ImBeautiful;
            // The direct cast throws if the stored object is not a `Policy`. The `as` cast below
            // yields null instead, and the code then fails at the first label read.
            Policy = (Policy)Session.Content["policy"];
            _documents = Session.Content["documents"] as Documents;

            IsVisibleCartaBienvenida = documentValidation.CartaBienvenida;
            IsVisibleCartaAsegurabilidad = documentValidation.CartaAsegurabilidad;
            IsVisibleCartaCovid = documentValidation.CartaCovid;
            IsVisibleCertificadoCobertura = documentValidation.CertificadoCobertura;
            IsVisibleNotaAclaratoria = documentValidation.NotaAclaratoria;
            IsVisibleAvisoPrima = documentValidation.AvisoPrima;
            IsVisibleContrato = documentValidation.Contrato;
            IsVisibleAnexoA = documentValidation.Anexo_A;
            IsVisibleAnexoB = documentValidation.Anexo_B;
            IsVisibleAnexoC = documentValidation.Anexo_C;
            IsVisibleAnexoCoberturaPlus = documentValidation.AnexoCoberturaPlus;
            IsVisibleTarjetaMembresia = documentValidation.TarjetaMembresia;
            IsVisibleTarjetasUSAConvenience = documentValidation.TarjetaUSAConvenience;
            IsVisibleReciboPagoVisible = documentValidation.UltimoReciboPago;
            IsVisibleIdCardApp = documentValidation.IdCardApp;

            IdCardsVirtualText = _._("id_card_virtual");

            // Every period is stripped from the label, so "Carta." shows as "Carta".
            // `DownloadFile` still names the file with the unstripped label.
            CartaBienvenidaText = _documents.CartaBienvenida.Label.Replace(".", "");
            CartaAsegurabilidadText = _documents.CartaAsegurabilidad.Label.Replace(".", "");
            CartaCovidText = _documents.CartaCovid.Label.Replace(".", "");

            // Companies 212 and 741 get group-life headings, and the certificate button downloads
            // `CertificadoSeguro` rather than `CertificadoCobertura`. The view keeps binding to
            // `CertificadoCoberturaText` either way.
            if (Policy.Compania == "212" || Policy.Compania == "741")
            {
                // The Thailand covid heading applies when `BillStatus` is 1, or when it is 10 with
                // group type CG. For example, Thailand with `BillStatus` 10 and `TipoGrupo` "GI"
                // fails both this test and the next one and gets the plain gl heading.
                if (Policy.PaisPoliza == "THAILAND" && (Policy.BillStatus == 1 || (Policy.BillStatus == 10 && Policy.TipoGrupo == "CG")))
                    MyDocuments = _._("dashboard_my_documents_gl_covid");
                else if (Policy.BillStatus == 1 && Policy.TipoGrupo != "CG")
                    MyDocuments = _._("dashboard_my_documents_ca_gl");
                else
                    MyDocuments = _._("dashboard_my_documents_gl");

                CertificadoCoberturaText = _documents.CertificadoSeguro.Label.Replace(".", "");
                DownloadCertificadoCoberturaCommand = new Command(async () => await DownloadCertificadoSeguro());
            }
            else if ((Policy.Compania == "356" || Policy.Compania == "562") && Policy.TipoGrupo == "")
            {
                // Reached only for company 356 or 562 when `TipoGrupo` is exactly the empty
                // string. A null or non-empty `TipoGrupo` falls through to the last branch.
                MyDocuments = _._("dashboard_my_documents_termlife");
                CertificadoCoberturaText = _documents.CertificadoCobertura.Label.Replace(".", "");
                DownloadCertificadoCoberturaCommand = new Command(async () => await DownloadCertificadoCobertura());
            }
            else
            {
                // Companies 356 and 562 arrive here when `TipoGrupo` is non-empty, and the
                // exclusions send them to the plain heading. For example, company 356 with
                // `BillStatus` 1 and `TipoGrupo` "X" gets `dashboard_my_documents`, while company
                // 100 with the same values gets `dashboard_my_ca_documents`.
                if (Policy.BillStatus == 1 && Policy.Compania != "715" && Policy.Compania != "780" && Policy.Compania != "356" && Policy.Compania != "562" && Policy.TipoGrupo != "CG")
                    MyDocuments = _._("dashboard_my_ca_documents");
                else
                    MyDocuments = _._("dashboard_my_documents");

                CertificadoCoberturaText = _documents.CertificadoCobertura.Label.Replace(".", "");
                DownloadCertificadoCoberturaCommand = new Command(async () => await DownloadCertificadoCobertura());
            }

            // These labels do not depend on the company branch. The premium notice text comes from
            // `CartaRenovacion`, and the membership card text comes from `TarjetaCobertura`.
            ReciboPagoText = _documents.ReciboUltimoPago.Label.Replace(".", "");
            NotaAclaratoriaText = _documents.NotaAclaratoria.Label.Replace(".", "");
            AvisoPrimaText = _documents.CartaRenovacion.Label.Replace(".", "");
            TarjetasMembresiaText = _documents.TarjetaCobertura.Label.Replace(".", "");
            TarjetasUSAConvenienceText = _documents.TarjetaUSAConvenience.Label.Replace(".", "");
            ContratoText = _documents.Contrato.Label.Replace(".", "");
            AnexoAText = _documents.AnexoA.Label.Replace(".", "");
            AnexoBText = _documents.AnexoB.Label.Replace(".", "");
            AnexoCText = _documents.AnexoC.Label.Replace(".", "");
            AnexoCoberturaPlusText = _documents.AnexoCP.Label.Replace(".", "");

            // Each command wraps an async lambda with no `CanExecute` check, so a command can be
            // started again while an earlier run is still awaiting.
            DownloadCartaBienvenidaCommand = new Command(async () => await DownloadCartaBienvenida());
            DownloadCartaAsegurabilidadCommand = new Command(async () => await DownloadCartaAsegurabilidad());
            DownloadCartaCovidCommand = new Command(async () => await DownloadCartaCovid());

            DownloadReciboPagoCommand = new Command(async () => await DownloadReciboPago());
            DownloadNotaAclaratoriaCommand = new Command(async () => await DownloadNotaAclaratoria());
            DownloadAvisoPrimaCommand = new Command(async () => await DownloadAvisoPrima());
            DownloadTarjetasMembresiaCommand = new Command(async () => await DownloadTarjetasMembresia());
            // This command opens the USA convenience ID cards rather than downloading a file.
            DownloadTarjetasUSAConvenienceCommand = new Command(() => GoToIdCardUS());
            DownloadContratoCommand = new Command(async () => await DownloadContrato());
            DownloadAnexoACommand = new Command(async () => await DownloadAnexoA());
            DownloadAnexoBCommand = new Command(async () => await DownloadAnexoB());
            DownloadAnexoCCommand = new Command(async () => await DownloadAnexoC());
            DownloadAnexoCoberturaPlusCommand = new Command(async () => await DownloadAnexoCoberturaPlus());

            // Both commands call a navigation method that does not await its push, so the command
            // returns before navigation completes.
            IdCardApp = new Command(() => GoToIdCard());
            IdCardUSApp = new Command(() => GoToIdCardUS());

            this.Page = Page;
        }

        async Task DownloadCartaBienvenida()
        {
            await DownloadFile(_documents.CartaBienvenida);
        }
        /// <summary>
        /// No file is fetched here; the user picks the letter inside the popup.
        /// </summary>
        async Task DownloadCartaAsegurabilidad()
        {
            await GoToSelectInsurabilityLetter();
        }
        async Task DownloadCartaCovid()
        {
            await DownloadFile(_documents.CartaCovid);
        }
        async Task DownloadCertificadoCobertura()
        {
            await DownloadFile(_documents.CertificadoCobertura);
        }
        async Task DownloadCertificadoSeguro()
        {
            await DownloadFile(_documents.CertificadoSeguro);
        }
        async Task DownloadReciboPago()
        {
            await DownloadFile(_documents.ReciboUltimoPago);
        }
        async Task DownloadNotaAclaratoria()
        {
            await DownloadFile(_documents.NotaAclaratoria);
        }
        async Task DownloadAvisoPrima()
        {
            // The premium notice button downloads the renewal letter entry.
            await DownloadFile(_documents.CartaRenovacion);
        }
        async Task DownloadTarjetasMembresia()
        {
            // The membership card button downloads the coverage card entry.
            await DownloadFile(_documents.TarjetaCobertura);
        }
        async Task DownloadContrato()
        {
            await DownloadFile(_documents.Contrato);
        }
        async Task DownloadAnexoA()
        {
            await DownloadFile(_documents.AnexoA);
        }
        async Task DownloadAnexoB()
        {
            await DownloadFile(_documents.AnexoB);
        }
        async Task DownloadAnexoC()
        {
            await DownloadFile(_documents.AnexoC);
        }
        async Task DownloadAnexoCoberturaPlus()
        {
            await DownloadFile(_documents.AnexoCP);
        }

        /// <summary>
        /// Shows a slow-operation confirmation first, and a cancel leaves the page untouched. On
        /// accept it marks the page busy and hides the back button for the duration, fetches the
        /// stream, and opens a share intent with file name `Label` + ".pdf" and MIME type
        /// application/pdf.
        /// </summary>
        async Task DownloadFile(Document document)
        {
            var result = await this.PageService.DisplayAlert(_._("slow_operation_title"), _._("slow_operation_message"), _._("accept"), _._("cancel"));

            if (result)
            {
                Page.IsBusy = true;
                NavigationPage.SetHasBackButton(Page, false);

                try
                {
                    // Uses the document's `Download` value and the session's "jwt" entry. The `as`
                    // cast passes null when that entry is missing or is not a string.
                    var stream = await this.WebService.Document(document.Download, this.Session.Content["jwt"] as string);
                    DependencyService.Get<IShareable>().OpenShareIntent(stream, document.Label + ".pdf", "application/pdf");
                }
                catch (Exception ex)
                {
                    // The exception message is passed through the localizer as though it were a
                    // resource key, and the alert has no cancel button.
                    await this.PageService.DisplayAlert(_._("error_ocurred"), _._(ex.Message), _._("accept"), null);
                }

                // Runs after both a successful share and a handled failure, so the page is
                // unlocked in either case.
                Page.IsBusy = false;
                NavigationPage.SetHasBackButton(Page, true);
            }
        }

        async Task GoToSelectInsurabilityLetter()
        {
            // Opens the popup with animation, and the returned task completes once the push is
            // done.
            await this.PageService.PushPopupAsync(new InsurabilityLetterSelect(), true);
        }
        /// <summary>
        /// `PushAsync` is not awaited, so this method returns before the page is shown.
        /// </summary>
        public void GoToIdCard()
        {
            this.PageService.PushAsync(new IdCardView());
        }
        /// <summary>
        /// Shared by `IdCardUSApp` and `DownloadTarjetasUSAConvenienceCommand`, so both buttons
        /// open the same page.
        /// </summary>
        public void GoToIdCardUS()
        {
            this.PageService.PushAsync(new IdCardUSView());
        }
    }
}
