/*
 * Holds one saved bank or payment record as Newtonsoft.Json reads it from Spanish-named JSON keys.
 * Every property is a string with a private setter. Json.NET can still fill each one because it
 * carries a JsonProperty attribute, while other code can only read the values. Dates, numbers and
 * contact data arrive as text and are not parsed here.
 */
using Newtonsoft.Json;

namespace ObteRio
{
    public class BankInformation
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; private set; }

        [JsonProperty(PropertyName = "tipo")]
        public string Type { get; private set; }

        [JsonProperty(PropertyName = "numero")]
        public string Number { get; private set; }

        /// <summary>
        /// Reads the same "tipo_pago" key that BankWtViewModel.SaveBtn sends, where that form
        /// always sends "WT".
        /// </summary>
        [JsonProperty(PropertyName = "tipo_pago")]
        public string PayType { get; private set; }

        [JsonProperty(PropertyName = "nombre_cuenta")]
        public string AccountName { get; private set; }

        [JsonProperty(PropertyName = "nombre_banco")]
        public string BankName { get; private set; }

        [JsonProperty(PropertyName = "numero_cuenta")]
        public string AccountNumber { get; private set; }

        [JsonProperty(PropertyName = "numero_ruta")]
        public string NumberRoute { get; private set; }

        [JsonProperty(PropertyName = "swift")]
        public string Swift { get; private set; }

        [JsonProperty(PropertyName = "banco_intermediario")]
        public string BankInt { get; private set; }

        [JsonProperty(PropertyName = "ruta_banco_intermediario")]
        public string BankRouteInt { get; private set; }

        [JsonProperty(PropertyName = "nombre_titular")]
        public string HolderName { get; private set; }

        [JsonProperty(PropertyName = "direccion")]
        public string Address { get; private set; }

        [JsonProperty(PropertyName = "tipo_cuentahabiente")]
        public string AccountTypeH { get; private set; }

        [JsonProperty(PropertyName = "tipo_cuenta")]
        public string AccountType { get; private set; }

        [JsonProperty(PropertyName = "adjunto")]
        public string File { get; private set; }

        /// <summary>
        /// The plural keys "telefonos" and "correos_electronicos" map to single strings, so the
        /// server must send one text value for each; a JSON array here would make deserialization
        /// fail.
        /// </summary>
        [JsonProperty(PropertyName = "telefonos")]
        public string Phone { get; private set; }

        [JsonProperty(PropertyName = "correos_electronicos")]
        public string Email { get; private set; }

        [JsonProperty(PropertyName = "beneficiario")]
        public string Beneficiary { get; private set; }

        [JsonProperty(PropertyName = "referencia")]
        public string Reference { get; private set; }

        /// <summary>
        /// Kept as raw text; no structure is read from it here.
        /// </summary>
        [JsonProperty(PropertyName = "old_data")]
        public string OldData { get; private set; }

        [JsonProperty(PropertyName = "user_created")]
        public string UserCreated { get; private set; }

        /// <summary>
        /// Creation and update timestamps stay strings in whatever format the server uses, so
        /// sorting or comparing them needs parsing first.
        /// </summary>
        [JsonProperty(PropertyName = "fecha_created")]
        public string CreatedDate { get; private set; }

        [JsonProperty(PropertyName = "user_updated")]
        public string UserUpdate { get; private set; }

        [JsonProperty(PropertyName = "fecha_updated")]
        public string UpdatedDate { get; private set; }

        [JsonProperty(PropertyName = "ciudad")]
        public string City { get; private set; }

        [JsonProperty(PropertyName = "pais")]
        public string Country { get; private set; }

    }
}
