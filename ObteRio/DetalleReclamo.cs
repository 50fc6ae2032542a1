/*
 * Plain claim-detail holder whose string fields parallel those of Claim. It has no JsonProperty
 * attributes, so any JSON read would match on the Spanish property names themselves.
 */
namespace ObteRio
{
    public class DetalleReclamo
    {   
        public string Status { get; set; }

        public string NumeroReclamo { get; set; }

        public string NombreReclamante { get; set; }

        public string FechaRecibido { get; set; }

        public string FechaServicioDesde { get; set; }

        public string FechaServicioHasta { get; set; }

        public string MontoFacturado { get; set; }

        public string MontoPagado { get; set; }

        public string MontoInelegible { get; set; }

        public string NumeroFactura { get; set; }

        public string NombreProveedor { get; set; }
    }
}
