/*
 * Inspects and reshapes payload JSON with Newtonsoft's JObject. IsTargetProduct and
 * ContainsEconomicGroupValue answer yes/no questions about single tokens and turn any parse or
 * lookup error into a new exception that carries the original message. FilterPayload returns some
 * product codes unchanged and, for one code, rebuilds a reduced document that keeps only selected
 * agreement, participant, person and dependent fields. GetToken supplies those fields and treats
 * absent keys and JSON null alike.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼨
{
    public class PayloadJsonFilter
    {
        public bool IsTargetProduct(string inputString)
        {
            try
            {
                JObject jsonObject = JObject.Parse(inputString);

                // The checks run in order and the first match returns true: the first two tokens
                // match by prefix against the same value, and the third by exact equality. A
                // missing token skips its check.
                var productCategoryCode = jsonObject.SelectToken(a.gv.꾑꽐());
                if (productCategoryCode != null && productCategoryCode.ToString().StartsWith(a.gv.꾑꼾()))
                {
                    return true;
                }

                var productCode = jsonObject.SelectToken(a.gv.꼫꽲());
                if (productCode != null && productCode.ToString().StartsWith(a.gv.꾑꼾()))
                {
                    return true;
                }

                var creditModality = jsonObject.SelectToken(a.gv.꾑꼩());
                if (creditModality != null && creditModality.ToString() == a.gv.꽆꽰())
                {
                    return true;
                }

                return false;
            }
            catch (Exception err)
            {
                throw new Exception(a.gv.꼫꾇() + err.Message);

            }
        }

        public bool ContainsEconomicGroupValue(string jsonStr)
        {
            try
            {
                JObject jsonObject = JObject.Parse(jsonStr);
                string? economicGroupValue = jsonObject.SelectToken(a.gv.꼫꽴())?.ToString();

                // This is a substring test, so the value can appear anywhere in the token's text;
                // a missing token gives false.
                return economicGroupValue != null && economicGroupValue.Contains(a.gv.꼫꾕());
            }
            catch (Exception err)
            {
                throw new Exception(a.gv.꼫꽬() + err.Message);
            }
        }

        public string FilterPayload(string jsonString)
        {
            // There is no try block here, so text that isn't valid JSON makes JObject.Parse throw
            // to the caller.
            JObject json = JObject.Parse(jsonString);

            string? productCode = json.SelectToken(a.gv.꼫꽴())?.ToString();

            // Three codes return the input untouched. Any other code apart from the one below,
            // including a missing token, is also returned unchanged at the end.
            if (productCode == a.gv.꽆꼺() ||
                productCode == a.gv.꽆꼥() ||
                productCode == a.gv.꽆꼦())
            {
                return jsonString;
            }
            else if (productCode == a.gv.꽆꽆())
            {
                JObject filteredJson = new JObject();

                // The rebuilt document starts with a fixed marker value under its own key, and the
                // agreement object below gets the same marker.
                filteredJson[a.gv.꾑꼣()] = a.gv.꼫꽕();

                var OID = GetToken(json, a.gv.꾑꼮());
                if (OID != null) filteredJson[a.gv.꾑꼮()] = OID;

                var buildingControlNumber = GetToken(json, a.gv.꼦꼜());
                if (buildingControlNumber != null) filteredJson[a.gv.꼦꼜()] = buildingControlNumber;

                JObject filteredBenefitsAgreement = new JObject();
                // The indexer gives null for a missing key and the as-cast gives null for a value
                // that isn't an object; in both cases an empty agreement object is still attached
                // to the output.
                JObject? benefitsAgreement = json[a.gv.꼦꼽()] as JObject;
                if (benefitsAgreement != null)
                {
                    // The agreement number falls back to the top-level value under the same key
                    // when the agreement lacks it or holds null.
                    var agreementNumber = GetToken(benefitsAgreement, a.gv.꼦꼜()) ?? GetToken(json, a.gv.꼦꼜());
                    if (agreementNumber != null) filteredBenefitsAgreement[a.gv.꼦꼜()] = agreementNumber;

                    var operationNumber = GetToken(benefitsAgreement, a.gv.꼦꼿());
                    if (operationNumber != null) filteredBenefitsAgreement[a.gv.꼦꼿()] = operationNumber;

                    var branchCode = GetToken(benefitsAgreement, a.gv.꼻꽒());
                    if (branchCode != null) filteredBenefitsAgreement[a.gv.꼻꽒()] = branchCode;

                    var managementName = GetToken(benefitsAgreement, a.gv.꼻꾈());
                    if (managementName != null) filteredBenefitsAgreement[a.gv.꼻꾈()] = managementName;

                    var installmentCount = GetToken(benefitsAgreement, a.gv.꽦꼞());
                    if (installmentCount != null) filteredBenefitsAgreement[a.gv.꽦꼞()] = installmentCount;

                    var contractStatus = GetToken(benefitsAgreement, a.gv.꼦꼡());
                    if (contractStatus != null)
                    {
                        string? status = contractStatus.ToString();
                        // One status value is replaced by a fixed substitute; any other status is
                        // copied as text.
                        if (status == a.gv.꼦꼯())
                        {
                            filteredBenefitsAgreement[a.gv.꼦꼡()] = a.gv.꽏꽞();
                        }
                        else
                        {
                            filteredBenefitsAgreement[a.gv.꼦꼡()] = status;
                        }
                    }
                    filteredBenefitsAgreement[a.gv.꾑꼣()] = a.gv.꼫꽕();

                    JObject filteredParticipant = new JObject();
                    // The participant object is attached even when the source has none, and then
                    // it carries only what was found, possibly nothing.
                    JObject? participant = benefitsAgreement[a.gv.꼦꽔()] as JObject;
                    if (participant != null)
                    {
                        filteredParticipant[a.gv.꾑꽥()] = a.gv.꼫꼶();

                        var participationRateValue = GetToken(participant, a.gv.꼦꼷());
                        if (participationRateValue != null) filteredParticipant[a.gv.꼦꼷()] = participationRateValue;

                        var participantStatus = GetToken(participant, a.gv.꼦꽨());
                        if (participantStatus != null) filteredParticipant[a.gv.꼦꽨()] = participantStatus;

                        JObject filteredParticipantPerson = new JObject();
                        // Person and dependent are read with SelectToken, so their keys are
                        // evaluated as JSON paths, unlike the plain keys passed to GetToken.
                        JObject? person = participant.SelectToken(a.gv.꾑꼷()) as JObject;
                        JObject? dependent = participant.SelectToken(a.gv.꾑꽅()) as JObject;

                        if (person != null)
                        {
                            // Name and birth date are written under different output keys than the
                            // keys they are read from, while tax id keeps its key.
                            var name = GetToken(person, a.gv.꽍꽂());
                            if (name != null) filteredParticipantPerson[a.gv.꾑꼼()] = name;

                            var taxId = GetToken(person, a.gv.꾑꽚());
                            if (taxId != null) filteredParticipantPerson[a.gv.꾑꽚()] = taxId;

                            var birthDate = GetToken(person, a.gv.꼦꽓());
                            if (birthDate != null) filteredParticipantPerson[a.gv.꾑꼧()] = birthDate;
                        }

                        // Dependent fields are merged into the same output object as the person
                        // fields.
                        if (dependent != null)
                        {
                            var dependentNumber = GetToken(dependent, a.gv.꾑꽧());
                            if (dependentNumber != null) filteredParticipantPerson[a.gv.꾑꽧()] = dependentNumber;

                            var taxIdNumber = GetToken(dependent, a.gv.꼦꽚());
                            if (taxIdNumber != null) filteredParticipantPerson[a.gv.꼦꽚()] = taxIdNumber;
                        }

                        // The person object is added only when at least one person or dependent
                        // field was found.
                        if (filteredParticipantPerson.Count > 0)
                            filteredParticipant[a.gv.꼦꽔()] = filteredParticipantPerson;
                    }

                    filteredBenefitsAgreement[a.gv.꼦꽔()] = filteredParticipant;

                }

                filteredJson[a.gv.꼦꼽()] = filteredBenefitsAgreement;

                // Return as a new JSON string
                return filteredJson.ToString(Newtonsoft.Json.Formatting.None);
            }
            return jsonString;
        }


        private JToken? GetToken(JObject jsonObject, string input)
        {
            // Returns null when the object is null, the key is absent or its value is JSON null,
            // so each caller needs only one null check to skip a field.
            if (jsonObject == null || !jsonObject.ContainsKey(input)) return null;
            var token = jsonObject[input];
            return (token == null || token.Type == JTokenType.Null) ? null : token;
        }
    }
}
