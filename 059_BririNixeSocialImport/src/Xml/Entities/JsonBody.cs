/*
 * Holds more Newtonsoft.Json data classes for eSocial event content. They include the root wrapper
 * for a returned event, the EvtAdmissao, EvtAdmPrelim, Evtafasttemp and EvtAltCadastral event
 * bodies, and the worker, document, address, duration, working-hours and identification blocks
 * those bodies nest. ESocialRoot is the outermost type here: deserializing into it goes through
 * eSocial, then retornoEventoCompleto, into RetornoEventoCompleto, and each nested class is filled
 * the same way, with missing keys leaving properties null. Most properties bind through
 * JsonProperty with NullValueHandling.Ignore, a few bind by their bare names, and the hours list
 * goes through EsocialConverter. Only EvtAdmissao carries methods, a dispose pattern that just
 * records that it ran.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    /// <summary>
    /// Two-field leave block that InfoTsvInicio nests. Both values stay strings, and a missing key
    /// or a JSON null leaves them null.
    /// </summary>
    internal class Afastamento
    {
        [JsonProperty("dtIniAfast", NullValueHandling = NullValueHandling.Ignore)]
        public string DtIniAfast { get; set; }

        [JsonProperty("codMotAfast", NullValueHandling = NullValueHandling.Ignore)]
        public string CodMotAfast { get; set; }
    }
    //#############################################################################################################
    internal class Alteracao
    {

        /// <summary>
        /// dtAlteracao is a string with no date parsing. DadosTrabalhador holds the nested
        /// dadosTrabalhador block and stays null if that key is absent.
        /// </summary>
        [JsonProperty("dtAlteracao", NullValueHandling = NullValueHandling.Ignore)]
        public string DtAlteracao { get; set; }

        [JsonProperty("dadosTrabalhador", NullValueHandling = NullValueHandling.Ignore)]
        public DadosTrabalhador DadosTrabalhador { get; set; }
    } 
    //#############################################################################################################
    internal class AlvaraJudicial
    {
        [JsonProperty("nrProcJud", NullValueHandling = NullValueHandling.Ignore)]
        public string NrProcJud { get; set; }
    }
    /////////////////////////////////////////////////////////////////////////////////////////////////////////////
    internal class Any_Element
    {
        public string _xmlns { get; set; }

        public string __text { get; set; }
    }
    //#############################################################################################################
    internal class Aprend
    {
        /// <summary>
        /// All five identifiers are kept as strings. Nothing here checks that nrInsc fits tpInsc or
        /// that the CNPJ fields are filled together.
        /// </summary>
        [JsonProperty("tpInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string TpInsc { get; set; }

        [JsonProperty("nrInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string NrInsc { get; set; }

        [JsonProperty("cnpjEntQual", NullValueHandling = NullValueHandling.Ignore)]
        public string CnpjEntQual { get; set; }

        [JsonProperty("cnpjPrat", NullValueHandling = NullValueHandling.Ignore)]
        public string CnpjPrat { get; set; }

        [JsonProperty("indAprend", NullValueHandling = NullValueHandling.Ignore)]
        public string IndAprend { get; set; }
    }
    //#############################################################################################################
    internal class Brasil
    {
        /// <summary>
        /// Domestic address that Endereco nests. cep and codMunic are strings, so leading zeros
        /// survive reading and writing.
        /// </summary>
        [JsonProperty("tpLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string TpLograd { get; set; }

        [JsonProperty("dscLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string DscLograd { get; set; }

        [JsonProperty("nrLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string NrLograd { get; set; }

        [JsonProperty("complemento", NullValueHandling = NullValueHandling.Ignore)]
        public string Complemento { get; set; }

        [JsonProperty("bairro", NullValueHandling = NullValueHandling.Ignore)]
        public string Bairro { get; set; }

        [JsonProperty("cep", NullValueHandling = NullValueHandling.Ignore)]
        public string Cep { get; set; }

        [JsonProperty("codMunic", NullValueHandling = NullValueHandling.Ignore)]
        public string CodMunic { get; set; }

        [JsonProperty("uf", NullValueHandling = NullValueHandling.Ignore)]
        public string Uf { get; set; }
    }
    //#############################################################################################################
    internal class Cessao
    {
        /// <summary>
        /// Bound by name, with no attribute. When reading, Newtonsoft's case-insensitive fallback
        /// lets a dtIniCessao key fill DtIniCessao. When writing, the key comes out as DtIniCessao,
        /// and a null is written unless the serializer settings say otherwise.
        /// </summary>
        public string DtIniCessao { get; set; }
    }
    //#############################################################################################################
    internal class CNH
    {
        /// <summary>
        /// All dates here are strings, so nothing checks that dtValid falls after dtExped or
        /// dtPriHab.
        /// </summary>
        [JsonProperty("nrRegCnh", NullValueHandling = NullValueHandling.Ignore)]
        public string NrRegCnh { get; set; }

        [JsonProperty("dtExped", NullValueHandling = NullValueHandling.Ignore)]
        public string DtExped { get; set; }

        [JsonProperty("ufCnh", NullValueHandling = NullValueHandling.Ignore)]
        public string UfCnh { get; set; }

        [JsonProperty("dtValid", NullValueHandling = NullValueHandling.Ignore)]
        public string DtValid { get; set; }

        [JsonProperty("dtPriHab", NullValueHandling = NullValueHandling.Ignore)]
        public string DtPriHab { get; set; }

        [JsonProperty("categoriaCnh", NullValueHandling = NullValueHandling.Ignore)]
        public string CategoriaCnh { get; set; }
    }
    //#############################################################################################################
    internal class Contato
    {
        /// <summary>
        /// All four contact values are optional; a missing one stays null and is left out again
        /// when the object is written.
        /// </summary>
        [JsonProperty("fonePrinc", NullValueHandling = NullValueHandling.Ignore)]
        public string FonePrinc { get; set; }

        [JsonProperty("foneAlternat", NullValueHandling = NullValueHandling.Ignore)]
        public string FoneAlternat { get; set; }

        [JsonProperty("emailPrinc", NullValueHandling = NullValueHandling.Ignore)]
        public string EmailPrinc { get; set; }

        [JsonProperty("emailAlternat", NullValueHandling = NullValueHandling.Ignore)]
        public string EmailAlternat { get; set; }
    }
    //#############################################################################################################
    internal class CTPS
    {
        [JsonProperty("nrCtps", NullValueHandling = NullValueHandling.Ignore)]
        public string NrCtps { get; set; }

        [JsonProperty("serieCtps", NullValueHandling = NullValueHandling.Ignore)]
        public string SerieCtps { get; set; }

        [JsonProperty("ufCtps", NullValueHandling = NullValueHandling.Ignore)]
        public string UfCtps { get; set; }
    }
    //#############################################################################################################
    internal class Dependente
    {
        /// <summary>
        /// depIRRF, depSF and incTrab are strings, not bools, so readers compare their raw text; no
        /// conversion happens in this class.
        /// </summary>
        [JsonProperty("tpDep", NullValueHandling = NullValueHandling.Ignore)]
        public string TpDep { get; set; }

        [JsonProperty("nmDep", NullValueHandling = NullValueHandling.Ignore)]
        public string NmDep { get; set; }

        [JsonProperty("dtNascto", NullValueHandling = NullValueHandling.Ignore)]
        public string DtNascto { get; set; }

        [JsonProperty("cpfDep", NullValueHandling = NullValueHandling.Ignore)]
        public string CpfDep { get; set; }

        [JsonProperty("sexoDep", NullValueHandling = NullValueHandling.Ignore)]
        public string SexoDep { get; set; }

        [JsonProperty("depIRRF", NullValueHandling = NullValueHandling.Ignore)]
        public string DepIRRF { get; set; }

        [JsonProperty("depSF", NullValueHandling = NullValueHandling.Ignore)]
        public string DepSF { get; set; }

        [JsonProperty("incTrab", NullValueHandling = NullValueHandling.Ignore)]
        public string IncTrab { get; set; }
    }
    //#############################################################################################################
    internal class Desligamento
    {
        [JsonProperty("dtDeslig", NullValueHandling = NullValueHandling.Ignore)]
        public string DtDeslig { get; set; }
    }
    //#############################################################################################################
    internal class Documentos
    {
        /// <summary>
        /// The keys are upper-case (CTPS, RIC, RG, RNE, OC, CNH) while the properties are
        /// mixed-case. The attribute names decide the match, so written JSON keeps the upper-case
        /// keys. Each document is optional and stays null when absent.
        /// </summary>
        [JsonProperty("CTPS", NullValueHandling = NullValueHandling.Ignore)]
        public CTPS Ctps { get; set; }

        [JsonProperty("RIC", NullValueHandling = NullValueHandling.Ignore)]
        public RIC Ric { get; set; }

        [JsonProperty("RG", NullValueHandling = NullValueHandling.Ignore)]
        public RG Rg { get; set; }

        [JsonProperty("RNE", NullValueHandling = NullValueHandling.Ignore)]
        public RNE Rne { get; set; }

        [JsonProperty("OC", NullValueHandling = NullValueHandling.Ignore)]
        public OC Oc { get; set; }

        [JsonProperty("CNH", NullValueHandling = NullValueHandling.Ignore)]
        public CNH Cnh { get; set; }
    }
    //#############################################################################################################
    internal class Dsakeyvalue
    {
        /// <summary>
        /// All seven values bind by property name with no attribute and are kept as strings.
        /// Nothing is decoded here, and under default settings nulls are written out rather than
        /// skipped.
        /// </summary>
        public string P { get; set; }

        public string Q { get; set; }

        public string G { get; set; }

        public string Y { get; set; }

        public string J { get; set; }

        public string Seed { get; set; }

        public string PgenCounter { get; set; }
    }
    //#############################################################################################################
    internal class Duracao
    {
        /// <summary>
        /// tpContr, dtTerm, clauAssec and objDet are independent optional strings; nothing here
        /// makes dtTerm or objDet depend on the value of tpContr.
        /// </summary>
        [JsonProperty("tpContr", NullValueHandling = NullValueHandling.Ignore)]
        public string TpContr { get; set; }

        [JsonProperty("dtTerm", NullValueHandling = NullValueHandling.Ignore)]
        public string DtTerm { get; set; }

        [JsonProperty("clauAssec", NullValueHandling = NullValueHandling.Ignore)]
        public string ClauAssec { get; set; }

        [JsonProperty("objDet", NullValueHandling = NullValueHandling.Ignore)]
        public string ObjDet { get; set; }
    }
    //#############################################################################################################
    internal class Endereco
    {
        /// <summary>
        /// Brasil and Exterior are both optional, and nothing here prevents both, or neither, from
        /// being set, so readers must check which one is non-null.
        /// </summary>
        [JsonProperty("brasil", NullValueHandling = NullValueHandling.Ignore)]
        public Brasil Brasil { get; set; }

        [JsonProperty("exterior", NullValueHandling = NullValueHandling.Ignore)]
        public Exterior Exterior { get; set; }
    }
    //#############################################################################################################
    internal class ESocialRoot
    {
        /// <summary>
        /// Outermost type: the JSON object must carry an eSocial key for EventoRecebido to be set;
        /// otherwise deserialization returns a root whose EventoRecebido is null.
        /// </summary>
        [JsonProperty("eSocial", NullValueHandling = NullValueHandling.Ignore)]
        public ESocialCompleto EventoRecebido { get; set; }
    }

    internal class ESocialCompleto
    {
        [JsonProperty("@xmlns:xsd", NullValueHandling = NullValueHandling.Ignore)]
        public string Xmlnsxsd { get; set; }

        [JsonProperty("@xmlns:xsi", NullValueHandling = NullValueHandling.Ignore)]
        public string Xmlnsxsi { get; set; }

        [JsonProperty("@xmlns", NullValueHandling = NullValueHandling.Ignore)]
        public string Xmlns { get; set; }

        /// <summary>
        /// Binds retornoEventoCompleto, which leads through RetornoEventoCompleto to both the
        /// returned event and its receipt chain.
        /// </summary>
        [JsonProperty("retornoEventoCompleto", NullValueHandling = NullValueHandling.Ignore)]
        public RetornoEventoCompleto RetornoEvento { get; set; }
    }
    //#############################################################################################################
    internal class EvtAdmissao : IDisposable
    {
        [JsonProperty("@Id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty("tpRegPrev", NullValueHandling = NullValueHandling.Ignore)]
        public string TpRegPrev { get; set; }

        [JsonProperty("ideEvento", NullValueHandling = NullValueHandling.Ignore)]
        public IdeEvento IdeEvento { get; set; }

        [JsonProperty("ideEmpregador", NullValueHandling = NullValueHandling.Ignore)]
        public IdeEmpregador IdeEmpregador { get; set; }

        [JsonProperty("trabalhador", NullValueHandling = NullValueHandling.Ignore)]
        public Trabalhador Trabalhador { get; set; }

        [JsonProperty("vinculo", NullValueHandling = NullValueHandling.Ignore)]
        public Vinculo Vinculo { get; set; }

        #region IDisposable Support
        /// <summary>
        /// Private, so Newtonsoft's default member selection neither reads nor writes it; its only
        /// role is to stop Dispose(bool) from running its body twice.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Nothing is released in either branch; the only effect is setting disposedValue, so a
        /// second call does nothing. Being protected virtual, it can be overridden by a subclass
        /// that needs cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        void IDisposable.Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Dispose is an explicit interface implementation, so it is reachable only through an
            // IDisposable reference or a using statement, not as a public method on EvtAdmissao.
            // SuppressFinalize tells the runtime not to finalize this instance after it is
            // disposed.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
    //#############################################################################################################
    internal class EvtAdmPrelim
    {
        /// <summary>
        /// Only Id has an attribute. ideEvento, ideEmpregador and infoRegPrelim bind by their bare
        /// names, match keys of the same spelling, and are written with that spelling, nulls
        /// included under default settings.
        /// </summary>
        [JsonProperty("@Id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        public IdeEvento ideEvento { get; set; }

        public IdeEmpregador ideEmpregador { get; set; }

        public InfoRegPrelim infoRegPrelim { get; set; }
    }
    //#############################################################################################################
    internal class Evtafasttemp
    {
        [JsonProperty("@Id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        public IdeEvento ideEvento { get; set; }

        public IdeEmpregador ideEmpregador { get; set; }

        public IdeVinculo ideVinculo { get; set; }

        public InfoAfastamento infoAfastamento { get; set; }
    }
    //#############################################################################################################
    internal class EvtAltCadastral
    {
        /// <summary>
        /// Carries the same Id and identification blocks as EvtAdmissao, with Alteracao holding the
        /// change date and the nested worker data.
        /// </summary>
        [JsonProperty("@Id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty("ideEvento", NullValueHandling = NullValueHandling.Ignore)]
        public IdeEvento IdeEvento { get; set; }

        [JsonProperty("ideEmpregador", NullValueHandling = NullValueHandling.Ignore)]
        public IdeEmpregador IdeEmpregador { get; set; }
        [JsonProperty("ideTrabalhador", NullValueHandling = NullValueHandling.Ignore)]
        public IdeTrabalhador IdeTrabalhador { get; set; }
        [JsonProperty("alteracao", NullValueHandling = NullValueHandling.Ignore)]
        public Alteracao Alteracao { get; set; }

    }
    //#############################################################################################################
    internal class Exterior
    {
        /// <summary>
        /// Foreign counterpart to Brasil: paisResid, nmCid and codPostal stand where Brasil has
        /// tpLograd, cep, codMunic and uf.
        /// </summary>
        [JsonProperty("paisResid", NullValueHandling = NullValueHandling.Ignore)]
        public string PaisResid { get; set; }

        [JsonProperty("dscLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string DscLograd { get; set; }

        [JsonProperty("nrLograd", NullValueHandling = NullValueHandling.Ignore)]
        public string NrLograd { get; set; }

        [JsonProperty("complemento", NullValueHandling = NullValueHandling.Ignore)]
        public string Complemento { get; set; }

        [JsonProperty("bairro", NullValueHandling = NullValueHandling.Ignore)]
        public string Bairro { get; set; }

        [JsonProperty("nmCid", NullValueHandling = NullValueHandling.Ignore)]
        public string NmCid { get; set; }

        [JsonProperty("codPostal", NullValueHandling = NullValueHandling.Ignore)]
        public string CodPostal { get; set; }
    }//#############################################################################################################
    /// <summary>
    /// The option date and the option flag are both strings, and one is accepted without the other.
    /// </summary>
    internal class Fgts
    {
        [JsonProperty("dtOpcFGTS", NullValueHandling = NullValueHandling.Ignore)]
        public string DtOpcFGTS { get; set; }

        [JsonProperty("opcFGTS", NullValueHandling = NullValueHandling.Ignore)]
        public string OpcFGTS { get; set; }
    }
    //#############################################################################################################
    internal class FiliacaoSindical
    {
        [JsonProperty("cnpjSindTrab", NullValueHandling = NullValueHandling.Ignore)]
        public string CnpjSindTrab { get; set; }
    }
    //#############################################################################################################
    internal class Horario
    {
        /// <summary>
        /// One entry of HorContratual's horario list, pairing dia with codHorContrat as text.
        /// </summary>
        [JsonProperty("dia", NullValueHandling = NullValueHandling.Ignore)]
        public string Dia { get; set; }

        [JsonProperty("codHorContrat", NullValueHandling = NullValueHandling.Ignore)]
        public string CodHorContrat { get; set; }
    }
    //#############################################################################################################
    internal class HorContratual
    {
        /// <summary>
        /// qtdHrsSem is a string, so the weekly total is not summed or checked against the horario
        /// entries here.
        /// </summary>
        [JsonProperty("qtdHrsSem", NullValueHandling = NullValueHandling.Ignore)]
        public string QtdHrsSem { get; set; }

        [JsonProperty("tpJornada", NullValueHandling = NullValueHandling.Ignore)]
        public string TpJornada { get; set; }

        [JsonProperty("tmpParc", NullValueHandling = NullValueHandling.Ignore)]
        public string TmpParc { get; set; }

        [JsonProperty("horNoturno", NullValueHandling = NullValueHandling.Ignore)]
        public string HorNoturno { get; set; }

        [JsonProperty("dscJorn", NullValueHandling = NullValueHandling.Ignore)]
        public string DscJorn { get; set; }

        [JsonProperty("dscTpJorn", NullValueHandling = NullValueHandling.Ignore)]
        public string DscTpJorn { get; set; }

        /// <summary>
        /// The list is read and written through EsocialConverter for Horario instead of default
        /// list handling. The fully qualified name refers to the same Horario class defined above,
        /// which the property shares its name with.
        /// </summary>
        [JsonProperty("horario", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(EsocialConverter<BririNix.eSocial.Import.Xml.Entities.Horario>))]
        public List<BririNix.eSocial.Import.Xml.Entities.Horario> Horario { get; set; }
    }
    //#############################################################################################################
    internal class IdeEmpregador
    {
        /// <summary>
        /// Two string keys. IdeEstabVinc below has the same keys but is a separate type, so the two
        /// cannot be swapped.
        /// </summary>
        [JsonProperty("tpInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string TpInsc { get; set; }

        [JsonProperty("nrInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string NrInsc { get; set; }
    }
    //#############################################################################################################
    internal class IdeEstabVinc
    {
        [JsonProperty("tpInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string TpInsc { get; set; }

        [JsonProperty("nrInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string NrInsc { get; set; }
    }
    //#############################################################################################################
    internal class IdeEvento
    {
        /// <summary>
        /// nrRecibo here is a flat string key, unlike the nested receipt chain that runs from
        /// ReciboEventoEsocial down to NrRecibo.
        /// </summary>
        [JsonProperty("indRetif", NullValueHandling = NullValueHandling.Ignore)]
        public string IndRetif { get; set; }

        [JsonProperty("nrRecibo", NullValueHandling = NullValueHandling.Ignore)]
        public string NrRecibo { get; set; }

        [JsonProperty("tpAmb", NullValueHandling = NullValueHandling.Ignore)]
        public string TpAmb { get; set; }

        [JsonProperty("procEmi", NullValueHandling = NullValueHandling.Ignore)]
        public string ProcEmi { get; set; }

        [JsonProperty("verProc", NullValueHandling = NullValueHandling.Ignore)]
        public string VerProc { get; set; }
    }
    //#############################################################################################################
    internal class IdeTomadorServ
    {
        /// <summary>
        /// Repeats the tpInsc and nrInsc pair and adds a nested IdeEstabVinc, which stays null when
        /// absent.
        /// </summary>
        [JsonProperty("tpInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string TpInsc { get; set; }

        [JsonProperty("nrInsc", NullValueHandling = NullValueHandling.Ignore)]
        public string NrInsc { get; set; }

        [JsonProperty("ideEstabVinc", NullValueHandling = NullValueHandling.Ignore)]
        public IdeEstabVinc IdeEstabVinc { get; set; }
    }
    //#############################################################################################################
    internal class IdeTrabSubstituido
    {
        [JsonProperty("cpfTrabSubst", NullValueHandling = NullValueHandling.Ignore)]
        public string CpfTrabSubst { get; set; }
    }
    //#############################################################################################################
    internal class InfoCeletista
    {
        /// <summary>
        /// The dates dtAdm and dtBase and all code fields are strings and are parsed nowhere in
        /// this class.
        /// </summary>
        [JsonProperty("dtAdm", NullValueHandling = NullValueHandling.Ignore)]
        public string DtAdm { get; set; }

        [JsonProperty("tpAdmissao", NullValueHandling = NullValueHandling.Ignore)]
        public string TpAdmissao { get; set; }

        [JsonProperty("indAdmissao", NullValueHandling = NullValueHandling.Ignore)]
        public string IndAdmissao { get; set; }

        [JsonProperty("tpRegJor", NullValueHandling = NullValueHandling.Ignore)]
        public string TpRegJor { get; set; }

        [JsonProperty("natAtividade", NullValueHandling = NullValueHandling.Ignore)]
        public string NatAtividade { get; set; }

        [JsonProperty("dtBase", NullValueHandling = NullValueHandling.Ignore)]
        public string DtBase { get; set; }

        [JsonProperty("cnpjSindCategProf", NullValueHandling = NullValueHandling.Ignore)]
        public string CnpjSindCategProf { get; set; }

        [JsonProperty("nrProcTrab", NullValueHandling = NullValueHandling.Ignore)]
        public string NrProcTrab { get; set; }

        /// <summary>
        /// FGTS is matched in upper case, while trabtemporario is all lower-case. When reading,
        /// Newtonsoft's case-insensitive fallback also accepts trabTemporario, but when writing,
        /// the key comes out as trabtemporario.
        /// </summary>
        [JsonProperty("FGTS", NullValueHandling = NullValueHandling.Ignore)]
        public Fgts FGTS { get; set; }

        [JsonProperty("trabtemporario", NullValueHandling = NullValueHandling.Ignore)]
        public TrabTemporario TrabTemporario { get; set; }

        /// <summary>
        /// Optional nested block; it stays null when the aprend key is missing.
        /// </summary>
        [JsonProperty("aprend", NullValueHandling = NullValueHandling.Ignore)]
        public Aprend Aprend { get; set; }
    }
}
