// Stand-in for the insurer's web API: claims (search, spreadsheet export, new claims), refund
// bank details and the members' comments.
using System.Globalization;
using System.Text.Json.Nodes;

namespace InsurerApi.Endpoints
{
    public static class Claims
    {
        /// <summary>The policy's claims that match every filter sent; an empty filter matches all.</summary>
        static List<JsonObject> Search(Call call)
        {
            var claims = (Store.Of("claims", call.PolicyNumber) as JsonArray ?? new JsonArray()).OfType<JsonObject>();
            string status = call["estado"], bill = call["numero_factura"], provider = call["nombre_proveedor"], number = call["numero_reclamo"];
            DateTime? from = Date(call["dias_servicio_desde"]);
            return claims.Where(claim =>
                (status == null || (string)claim["status"] == status)
                && (from == null || Date((string)claim["dias_servicio_desde"]) >= from)
                && Contains(claim, "numero_factura", bill)
                && Contains(claim, "nombre_proveedor", provider)
                && Contains(claim, "numero_reclamo", number)).ToList();
        }

        static bool Contains(JsonObject claim, string field, string value) =>
            value == null || ((string)claim[field] ?? "").Contains(value.Trim(), StringComparison.OrdinalIgnoreCase);

        /// <summary>Dates come as MM/dd/yyyy, with or without a time, or as yyyy-MM-dd.</summary>
        static DateTime? Date(string value) =>
            DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date.Date : null;

        [Endpoint("claims_detail")]
        static object ClaimsDetail(Call call) => new JsonArray(Search(call).Select(claim => claim.DeepClone()).ToArray());

        /// <summary>The claims the search would list, as a spreadsheet.</summary>
        [Endpoint("api/document_claims_excel_app")]
        static IResult ClaimsExcel(Call call)
        {
            string[] columns = { "numero_reclamo", "client_name", "status", "fecha_recibido", "dias_servicio_desde", "dias_servicio_hasta", "numero_factura", "nombre_proveedor", "monto_facturado", "monto_pagado" };
            var rows = new List<string[]> { columns };
            rows.AddRange(Search(call).Select(claim => columns.Select(column => claim[column]?.ToString()).ToArray()));
            return Results.File(Xlsx.Of(rows), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Claims.xlsx");
        }

        /// <summary>
        /// Files a new claim, pending review, with what the form sent; attachments are kept by
        /// name and size.
        /// </summary>
        [Endpoint("claim")]
        static object Claim(Call call)
        {
            var files = new JsonArray();
            for (int i = 1; i <= 5; i++)
            {
                if (call["file_" + i + "_name"] != null)
                {
                    files.Add(new JsonObject { ["name"] = call["file_" + i + "_name"], ["size"] = Convert.FromBase64String(call["file_" + i] ?? "").Length });
                }
            }
            string today = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            string number = "R" + call.PolicyNumber + "-" + ((Store.Of("claims", call.PolicyNumber) as JsonArray)?.Count + 1 ?? 1).ToString("D3");
            var claim = new JsonObject
            {
                ["numero_reclamo"] = number,
                ["status"] = "PENDIENTE",
                ["client_name"] = call["policy_claimant"] ?? (string)call.Policy["client_name"],
                ["fecha_recibido"] = today,
                ["dias_servicio_desde"] = Date(call["departure_date"])?.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) ?? today,
                ["monto_facturado"] = call["amount_claim"],
                ["otra_moneda"] = call["currency"] ?? call["type_currency"],
                ["tipo_reclamo"] = call["reason_claim"],
                ["adjuntos"] = files
            };
            foreach (string field in new[] { "policy_owner", "agent_name", "contact_info_phone", "contact_info_email", "description", "bank_information" })
            {
                claim[field] = call[field];
            }
            Store.Add("claims", call.PolicyNumber, claim);
            return new JsonObject { ["numero_reclamo"] = number };
        }

        /// <summary>The form fields of each refund method and the stored fields they fill.</summary>
        static readonly Dictionary<string, string> BankFields = new Dictionary<string, string>
        {
            ["referencia"] = "referencia",
            ["ach_banco"] = "nombre_banco", ["ach_ruta"] = "numero_ruta", ["ach_cuenta"] = "numero_cuenta",
            ["ach_nombre_cuenta"] = "nombre_cuenta", ["ach_tipo_cuenta"] = "tipo_cuenta", ["ach_adjunto_name"] = "adjunto",
            ["cheque_beneficiario"] = "beneficiario", ["cheque_direccion"] = "direccion", ["cheque_telefono"] = "telefonos",
            ["cheque_referencia"] = "referencia", ["cheque_ciudad"] = "ciudad", ["cheque_pais"] = "pais",
            ["wt_titular"] = "nombre_titular", ["wt_swift"] = "swift", ["wt_cuenta"] = "numero_cuenta",
            ["wt_banco"] = "nombre_banco", ["wt_tipo_cuenta"] = "tipo_cuenta"
        };

        /// <summary>
        /// The refund details on file; old_data sums them up as text for the member to read.
        /// </summary>
        [Endpoint("bank_information")]
        static object BankInformation(Call call)
        {
            var details = Store.Of("bank_information", call.PolicyNumber) as JsonObject;
            if (details == null)
            {
                return new JsonObject();
            }
            details["old_data"] = string.Join("\n", details.Where(pair => pair.Value != null && pair.Key != "fecha_updated")
                .Select(pair => pair.Key + ": " + pair.Value));
            return details;
        }

        /// <summary>Replaces the refund details with those of the chosen method.</summary>
        [Endpoint("set_bank_information")]
        static object SetBankInformation(Call call)
        {
            var details = new JsonObject { ["tipo_pago"] = call.Need("tipo_pago") };
            foreach (var field in BankFields.Where(field => call[field.Key] != null))
            {
                details[field.Value] = call[field.Key];
            }
            details["fecha_updated"] = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
            Store.Set("bank_information", call.PolicyNumber, details);
            return new JsonObject { ["saved"] = true };
        }

        /// <summary>A member's comment: kept and mailed to customer service.</summary>
        [Endpoint("contact")]
        static object Contact(Call call)
        {
            string comment = call.Need("comment");
            Store.Add("comments", call.PolicyNumber, new JsonObject { ["comment"] = comment, ["date"] = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) });
            Store.Mail("customerservice@insurer.example", "Comment from policy " + call.PolicyNumber + " (" + (string)call.Policy["client_name"] + ")", comment);
            return new JsonObject { ["sent"] = true };
        }
    }
}
