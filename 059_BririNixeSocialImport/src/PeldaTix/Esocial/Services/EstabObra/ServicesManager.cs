/*
 * Wraps one base64-encoded eSocial establishment event. It keeps the encoded text, decodes it on
 * demand, converts the XML to JSON and deserializes that into a root object, then reads the
 * eSocial version from the namespace. ProcessXml must run before DateEvent, VersaoESocial or
 * GetField return meaningful values. Order is assigned from outside, after the events are sorted
 * by DateEvent.
 */
using Newtonsoft.Json;
using System;
using PeldaTix.Esocial.eSocial.Entities.Servicos;
using PeldaTix.Esocial.eSocial.GetField;
using PeldaTix.Esocial.Enums;
using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;
using System.Xml;
using System.Linq;

namespace PeldaTix.Esocial.Services.EstabObra
{
    
    internal sealed class ServicesManager
    {
        #region Variables

        internal ServicoRootObject RootObject { get; set; }

        public DateTime DateEvent
        {
            get
            {
                // A missing link anywhere in the chain, including a RootObject not yet parsed,
                // gives MinValue. The info object is disposed when the getter returns.
                using (InformacoesEstabelecimento infoEstab = RootObject?.RooteSocial?.RetornoEventoCompleto?.Evento?.ESocial?.EvtTabEstab?.InfoEstab)
                {
                    if (infoEstab == null)
                        return DateTime.MinValue;

                    // An inclusion's start date takes priority over an alteration's new validity,
                    // which takes priority over the alteration's identification. A date that fails
                    // to parse also yields MinValue.
                    if (infoEstab?.Inclusao != null)
                    {
                        DateTime.TryParse(infoEstab.Inclusao.IdeEstab.IniValid, out DateTime resultDate);
                        return resultDate;
                    }
                    if (infoEstab?.Alteracao?.NovaValidade != null)
                    {
                        DateTime.TryParse(infoEstab.Alteracao.NovaValidade.IniValid, out DateTime resultDate);
                        return resultDate;
                    }
                    else
                    {
                        // Without an alteration block (e.g. an exclusion) the date is DateTime.MinValue.
                        DateTime.TryParse(infoEstab.Alteracao?.IdentificacaoEstabelecimento?.IniValid, out DateTime resultDate);
                        return resultDate;
                    }
                }
            }
        }

        public int Order { get; set; }

        string XmlEncode { get; set; }

        string XmlDecode
        {
            get
            {
                // The text is decoded again on every read, so ProcessXml decodes it twice: once
                // for the log and once for loading.
                var encoded = !string.IsNullOrEmpty(XmlEncode) ? XmlEncode : string.Empty;
                return Utils.Base64Decode(encoded);
            }            
        }

        public VersaoEsocial VersaoESocial { get; set; }


        #endregion Variables

        #region Methods

        public ServicesManager(string rootObjectDoc)
        {
            XmlEncode = rootObjectDoc;
        }

        private void LoadRootObject()
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver set, external references such as DTDs are not fetched while
            // loading.
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(XmlDecode.Trim());
                // Newtonsoft converts the XML to JSON so that ServicoRootObject can be filled by
                // matching property names.
                string json = JsonConvert.SerializeXmlNode(xmlDoc);
                RootObject = JsonConvert.DeserializeObject<ServicoRootObject>(json);
                LogService.WriteLineLog("Xml carregado com sucesso", JsonConvert.SerializeObject(RootObject));

            }
            catch (Exception ex)
            {
                LogService.WriteLogWithException(ex, LogType.Alert, "Erro ao carregar o xml");
                GC.Collect();
                // The exception is logged and rethrown, and RootObject keeps its previous value.
                throw;
            }

        }

        private void SetVersion()
        {
            // Parses the last '/' segment of the namespace case-insensitively; for example, x/y/z
            // gives z. A name that matches no enum member leaves the default enum value.
            var arrayStr = RootObject.RooteSocial.RetornoEventoCompleto.Evento.ESocial._xmlns
                            .Split('/');
            var strVersion = arrayStr.Last();
            Enum.TryParse(strVersion, true, out VersaoEsocial versao);
            VersaoESocial = versao;
            LogService.WriteLineLog("Versão do eSocial", strVersion);
        }

        public void ProcessXml()
        {
            LogService.WriteLineLog("Iniciando processamento do Xml", XmlDecode);
            LoadRootObject();
            SetVersion();
            LogService.WriteLineLog("Processamento do Xml concluída", "");
        }
               
        public string GetField(string field, int[] indexador)
        {
            var result = string.Empty;

            try
            {
                var getField = new GetFieldEvtEstabObra(this);

                // Enum.Parse throws for an unknown name, and the catch turns that into an empty
                // string. IsDefined also rejects a numeric string that parses to no named member.
                var fieldParsed = (FieldsServices)(Enum.Parse(typeof(FieldsServices), field));

                if (Enum.IsDefined(typeof(FieldsServices), fieldParsed))
                {
                    result = getField.GetFieldEstObra(fieldParsed, indexador);
                }
            }
            catch (Exception ex)
            {
                LogService.WriteLogWithException(ex, LogType.Alert, "");
                result = string.Empty;
            }

            return result;
        }

        #endregion Methods
    }
}
