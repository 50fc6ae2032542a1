// Stand-in for the insurer's web API: medical cases (search, detail, letters, spreadsheet
// export), medical notifications, pre-existing conditions, callback requests, and the
// telemedicine service's consults ("galbetra/*").
using System.Globalization;
using System.Text.Json.Nodes;

namespace InsurerApi.Endpoints
{
    public static class Medical
    {
        // ---------------------------------------------------------------- medical cases

        static List<JsonObject> Cases(Call call) =>
            (Store.Of("medical_cases", call.PolicyNumber)?.AsArray() ?? new JsonArray()).OfType<JsonObject>().ToList();

        /// <summary>The statuses and providers of the policy's cases, for the search pickers.</summary>
        [Endpoint("medical_cases")]
        static object MedicalCases(Call call)
        {
            var cases = Cases(call);
            var status = new JsonArray();
            foreach (var item in cases.DistinctBy(c => (string)c["estado"]))
            {
                status.Add(new JsonObject { ["estado"] = (string)item["estado"], ["nombre_estado"] = (string)item["nombre_estado"] });
            }
            var providers = new JsonArray();
            foreach (var item in cases.DistinctBy(c => (string)c["id_proveedor"]))
            {
                providers.Add(new JsonObject { ["id_proveedor"] = (string)item["id_proveedor"], ["nombre_proveedor"] = (string)item["nombre_proveedor"] });
            }
            return new JsonObject { ["status"] = status, ["providers"] = providers };
        }

        /// <summary>
        /// The policy's cases that match what was sent: status, provider id (sent as
        /// nombre_proveedor), case number, and service from the given date on. Empty fields
        /// don't filter.
        /// </summary>
        static List<JsonObject> Search(Call call)
        {
            string status = call["estado"], provider = call["nombre_proveedor"], number = call["numero_caso"], from = call["dias_servicio_desde"];
            DateTime since = DateTime.MinValue;
            if (from != null && !DateTime.TryParse(from, CultureInfo.InvariantCulture, DateTimeStyles.None, out since))
            {
                throw new ApiError(400, 400, "Invalid date: " + from);
            }
            return Cases(call).Where(c =>
                (status == null || (string)c["estado"] == status)
                && (provider == null || (string)c["id_proveedor"] == provider)
                && (number == null || (string)c["numero_caso"] == number.Trim())
                && DateTime.Parse((string)c["fecha_desde"], CultureInfo.InvariantCulture) >= since.Date).ToList();
        }

        [Endpoint("medical_cases_information")]
        static object MedicalCasesInformation(Call call)
        {
            var found = new JsonArray();
            foreach (var item in Search(call))
            {
                found.Add(item.DeepClone());
            }
            return found;
        }

        static JsonObject Case(Call call, string number) =>
            Cases(call).FirstOrDefault(c => (string)c["numero_caso"] == number) ?? throw new ApiError(404, 404, "No medical case " + number + " on this policy");

        /// <summary>The detail entries of one of the policy's cases.</summary>
        [Endpoint("medical_cases_detail")]
        static object MedicalCasesDetail(Call call) => new JsonArray(Case(call, call.Need("numero_caso")).DeepClone());

        /// <summary>
        /// The case's letter (guarantee or verification of benefits), for cases that have one:
        /// a letter type other than "0".
        /// </summary>
        [Endpoint("document_medical_cases")]
        static IResult DocumentMedicalCases(Call call)
        {
            var item = Case(call, call.Need("numero_caso"));
            if ((string)item["tipo_carta"] == "0" || call["tipo_carta"] == "0")
            {
                throw new ApiError(404, 404, "The medical case " + item["numero_caso"] + " has no letter");
            }
            byte[] pdf = Pdf.Of(
                "Letter: " + item["nombre_nota"],
                "Medical case: " + item["numero_caso"],
                "Policy: " + call.PolicyNumber,
                "Patient: " + item["client_name"],
                "Provider: " + item["nombre_proveedor"],
                "Service: " + item["fecha_desde_formated"] + " - " + item["fecha_hasta_formated"],
                "Diagnosis: " + item["codigo_diagnostico"] + " " + item["diagnostico"]);
            return Results.File(pdf, "application/pdf", item["numero_caso"] + ".pdf");
        }

        static readonly string[] SheetColumns = { "numero_caso", "client_name", "nombre_categoria", "nombre_estado", "nombre_proveedor", "fecha_desde_formated", "fecha_hasta_formated", "nombre_pais" };

        /// <summary>The cases the search would list, as a spreadsheet.</summary>
        [Endpoint("api/document_medical_cases_excel_app")]
        static IResult DocumentMedicalCasesExcel(Call call)
        {
            var rows = new List<string[]> { SheetColumns };
            rows.AddRange(Search(call).Select(c => SheetColumns.Select(column => (string)c[column] ?? "").ToArray()));
            return Results.File(Xlsx.Of(rows), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "MedicalCases.xlsx");
        }

        // ---------------------------------------------------------------- forms the member sends

        /// <summary>
        /// Keeps what was sent for the signed-in policy; an attached file is kept by name and
        /// size.
        /// </summary>
        static object Keep(Call call, string section)
        {
            var item = new JsonObject();
            foreach (var field in call.Fields)
            {
                item[field.Key] = field.Key == "file_1" ? null : field.Value.ToString();
            }
            if (call["file_1"] != null)
            {
                item["file_1_size"] = Convert.FromBase64String(call["file_1"]).Length;
            }
            if (call["policy_number"] != null && call["policy_number"] != call.PolicyNumber)
            {
                throw new ApiError(403, 403, "The form names another policy");
            }
            item["received"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            Store.Add(section, call.PolicyNumber, item);
            return new JsonObject { ["received"] = true };
        }

        [Endpoint("medical_notification")]
        static object MedicalNotification(Call call) => Keep(call, "medical_notifications");

        [Endpoint("preexisting_condition")]
        static object PreexistingCondition(Call call) => Keep(call, "preexisting_conditions");

        [Endpoint("callback_request")]
        static object CallbackRequest(Call call) => Keep(call, "callback_requests");

        // ---------------------------------------------------------------- telemedicine

        [Endpoint("galbetra/symptoms")]
        static object Symptoms(Call call) => Store.Seed["galbetra_symptoms"];

        [Endpoint("galbetra/countries")]
        static object Countries(Call call) => Store.Seed["galbetra_countries"];

        /// <summary>The states of a country (by its idstr); none for a country without states.</summary>
        [Endpoint("galbetra/states")]
        static object States(Call call) => Store.Section("galbetra_states")[call["ctry"] ?? ""]?.DeepClone() ?? new JsonArray();

        /// <summary>The telemedicine service's reference for the policy's member.</summary>
        [Endpoint("galbetra/member_reference")]
        static object MemberReference(Call call) =>
            Store.Of("galbetra_members", call.PolicyNumber) ?? throw new ApiError(404, 404, "The policy has no member enrolled in telemedicine");

        static List<JsonObject> Consults(Call call) =>
            (Store.Of("galbetra_consults", call.PolicyNumber)?.AsArray() ?? new JsonArray()).OfType<JsonObject>().ToList();

        static JsonObject Consult(Call call) =>
            Consults(call).FirstOrDefault(c => c["crId"]?.ToString() == call.Need("crId")) ?? throw new ApiError(404, 404, "No consult " + call["crId"]);

        /// <summary>The consult without its discharge note, which has its own call.</summary>
        static JsonObject Summary(JsonObject consult)
        {
            var copy = consult.DeepClone().AsObject();
            copy.Remove("discharge_note");
            copy.Remove("member_id");
            return copy;
        }

        [Endpoint("galbetra/consult_member")]
        static object ConsultMember(Call call)
        {
            string member = call.Need("member_id");
            return new JsonArray(Consults(call).Where(c => (string)c["member_id"] == member).OrderByDescending(c => (long)c["crDt"]).Select(c => (JsonNode)Summary(c)).ToArray());
        }

        [Endpoint("galbetra/consult_detail")]
        static object ConsultDetail(Call call) => Summary(Consult(call));

        /// <summary>A consult that has no note yet answers an empty one.</summary>
        [Endpoint("galbetra/discharge_note")]
        static object DischargeNote(Call call)
        {
            var consult = Consult(call);
            if (call["member_id"] != (string)consult["member_id"])
            {
                throw new ApiError(403, 403, "The consult belongs to another member");
            }
            return consult["discharge_note"]?.DeepClone() ?? new JsonObject
            {
                ["ceId"] = 0, ["diagCode1"] = "", ["cptCode"] = "", ["soapNoteSubj"] = "", ["soapNoteObj"] = "", ["soapNotePlan"] = "", ["rx"] = "", ["provnm"] = "", ["dsntUrl"] = ""
            };
        }

        /// <summary>The discharge note named by its address, as a PDF.</summary>
        [Endpoint("document_galbetra")]
        static IResult DocumentGalbetra(Call call)
        {
            string url = call.Need("url_document");
            var consult = Consults(call).FirstOrDefault(c => (string)c["discharge_note"]?["dsntUrl"] == url) ?? throw new ApiError(404, 404, "No discharge note at " + url);
            var note = consult["discharge_note"];
            byte[] pdf = Pdf.Of(
                "Discharge note",
                "Consult: " + consult["crId"] + " (" + consult["crDtIso"] + ")",
                "Patient: " + consult["ptNm"],
                "Provider: " + note["provnm"],
                "Diagnosis: " + note["diagCode1"],
                "Subjective: " + note["soapNoteSubj"],
                "Objective: " + note["soapNoteObj"],
                "Plan: " + note["soapNotePlan"],
                "Rx: " + note["rx"]);
            return Results.File(pdf, "application/pdf", "DischargeNote.pdf");
        }

        /// <summary>
        /// The member's address as the last consult request gave it; empty fields when the member
        /// has asked for none.
        /// </summary>
        [Endpoint("galbetra/place_detail")]
        static object PlaceDetail(Call call)
        {
            var place = Store.Section("galbetra_places")[call.PolicyNumber]?[call.Need("member_id")]?.DeepClone().AsObject();
            var answer = new JsonObject { ["policy_number"] = call.PolicyNumber, ["client_number"] = call["member_id"], ["direccion"] = "", ["zip_code"] = "", ["pais_consulta"] = "", ["region_member"] = "", ["email"] = "" };
            foreach (var field in place ?? new JsonObject())
            {
                answer[field.Key] = field.Value?.DeepClone();
            }
            return answer;
        }

        /// <summary>
        /// Asks the service for a consult. The service answers in its own terms: st 0 and the
        /// consult's reference when taken, st 1 and err when refused.
        /// </summary>
        [Endpoint("galbetra/create_consult")]
        static object CreateConsult(Call call)
        {
            string member = call["member_id"];
            var patient = (call.Policy["integrantes"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(m => (string)m["client_number"] == member);
            string refusal = patient == null ? "The patient is not a member of the policy"
                : call["ctry"] == null ? "The country of residence is required"
                : call["pph"] == null ? "The phone number is required"
                : call["prblm"] == null ? "The reason for the consultation is required"
                : call["smptms"] == null ? "Choose a symptom"
                : null;
            if (refusal != null)
            {
                return new JsonObject { ["svc"] = "create_consult", ["st"] = 1, ["err"] = refusal, ["ref"] = null };
            }
            long id = Store.Section("galbetra_consults").SelectMany(p => p.Value.AsArray()).Select(c => (long)c["crId"]).DefaultIfEmpty(5000).Max() + 1;
            var now = DateTimeOffset.UtcNow;
            Store.Add("galbetra_consults", call.PolicyNumber, new JsonObject
            {
                ["crId"] = id, ["member_id"] = MemberReference(call).ToString(), ["crDt"] = now.ToUnixTimeSeconds(), ["timezone"] = "UTC", ["crDtIso"] = now.ToString("yyyy-MM-dd HH:mm"),
                ["st"] = 0, ["stText"] = "Requested", ["prfn"] = "", ["prln"] = "", ["hsRj"] = 0, ["prblm"] = call["prblm"], ["gndr"] = call["gndr"],
                ["vwr"] = "", ["vwrId1"] = 0, ["vwrId2"] = 0, ["advdprf"] = call["advdprf"], ["ptNm"] = patient["client_name"]?.ToString(),
                ["memIntakeData"] = new JsonObject
                {
                    ["prblm"] = call["prblm"], ["smptms"] = new JsonArray(call["sintoma"] ?? call["smptms"]),
                    ["alrg"] = call["alrgs"], ["mdhst"] = call["prcnd"], ["curx"] = call["currx"]
                }
            });
            var places = Store.Of("galbetra_places", call.PolicyNumber)?.AsObject() ?? new JsonObject();
            places[member] = new JsonObject { ["direccion"] = call["addr"] ?? "", ["zip_code"] = call["zp"] ?? "", ["pais_consulta"] = call["ctry"], ["region_member"] = call["rgncl"] ?? "", ["email"] = call["eml"] ?? "" };
            Store.Set("galbetra_places", call.PolicyNumber, places);
            return new JsonObject { ["svc"] = "create_consult", ["st"] = 0, ["err"] = null, ["ref"] = id.ToString() };
        }
    }
}
