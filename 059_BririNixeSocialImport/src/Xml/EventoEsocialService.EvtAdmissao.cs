/*
 * Reads one requested field of an admission event from the parsed event and returns it as a string
 * for the import. GetFieldAdmissao gets the event's EvtAdmissao once through GetEsocial. It then
 * branches on the FieldsEmployee value and on EventoEsocial.Versao, and walks a null-conditional
 * path into the object tree, falling back to an empty string when any link is null. Most fields
 * read the same path on every version, some yield an empty string under V_S_01_01_00, and some
 * read differently named properties per version. A few derive values: presence flags "1"/"0", S/N
 * deficiency flags, a two-digit month and the last two characters of an issuer, while dependent
 * and training fields take their list position from indexador[0].
 */
#region Usings

using BririNix.eSocial.Import.Enums;
using BririNix.eSocial.Import.Util;
using BririNix.eSocial.Import.Xml.Entities;

#endregion

namespace BririNix.eSocial.Import.Xml
{
	partial class EventoEsocialService
	{
	    #region METODOS PUBLICOS

        //Metodo que faz o get de todos os valores do Evento
	    internal string GetFieldAdmissao(FieldsEmployee fieldAdmissao, int[] indexador)
	    {
	        // result is the empty-string fallback used by nearly every branch through ??. It is
	        // also what the final return hands back when a branch breaks out instead of returning,
	        // so absent data and an unhandled field/version pair both come out as "".
	        var result = string.Empty;
	        // GetEsocial() is called once per lookup and its EvtAdmissao kept in admissao. Every
	        // branch starts its null-conditional chain from this local, so a null event sends most
	        // branches to their fallback ("", "0" or "N") instead of throwing.
	        var admissao = GetEsocial().EvtAdmissao;

	        // Each outer case holds an inner switch on EventoEsocial.Versao. Inner switches that
	        // end in a default label return for every version, listed or not. Those without
	        // default break out for any version they do not return on, and control then reaches
	        // the final return of result.
	        switch (fieldAdmissao)
	        {
	            // Matricula is read from Vinculo. All version labels share the default body, so
	            // the version never changes the answer, and a null admissao, Vinculo or Matricula
	            // gives "".
	            case FieldsEmployee.VINCULO_MATRICULA_ESOCIAL:
	                // The version labels above default are all stacked on the same body, so they
	                // have no effect on the result; only the default path runs.
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.Matricula ?? result;
	                }
	            // NmTrab is read from Trabalhador on every version. For example, an event with
	            // Trabalhador present but NmTrab null returns "".
	            case FieldsEmployee.TRABALHADOR_NOME:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.NmTrab ?? result;
	                }
	            // CpfTrab comes straight from Trabalhador with no formatting applied here, so
	            // whatever text the event holds is returned unchanged on every version.
	            case FieldsEmployee.TRABALHADOR_CPF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.CpfTrab ?? result;
	                }
	            // Sexo is returned as stored on Trabalhador, with "" when Trabalhador or the value
	            // is missing, whatever the version.
	            case FieldsEmployee.TRABALHADOR_SEXO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Sexo ?? result;
	                }
	            // RacaCor is passed through unchanged from Trabalhador on every version, with the
	            // same "" fallback.
	            case FieldsEmployee.TRABALHADOR_RACA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.RacaCor ?? result;
	                }
	            // EstCiv is returned raw from Trabalhador. No mapping to another code set happens
	            // in this method, for any version.
	            case FieldsEmployee.TRABALHADOR_ESTADO_CIVIL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.EstCiv ?? result;
	                }
	            // GrauInstr is read from Trabalhador on every version and returned as stored, or
	            // "" when absent.
	            case FieldsEmployee.TRABALHADOR_GRAU_INSTRUCAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.GrauInstr ?? result;
	                }
	            // The birth date sits one level deeper under Nascimento, so a null Nascimento also
	            // yields "" even when Trabalhador exists. The text is not reformatted here.
	            case FieldsEmployee.TRABALHADOR_DATA_NASCIMENTO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Nascimento?.DtNascto ?? result;
	                }
	            // Only the five V02 versions read NmPai from Nascimento. Any other version,
	            // V_S_01_01_00 included, leaves the inner switch without returning.
	            case FieldsEmployee.TRABALHADOR_NOME_PAI:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Nascimento?.NmPai ?? result;
                    // Breaking here instead of returning sends control to the outer break and then
                    // to the final return, so this field is "" under V_S_01_01_00 even when the
                    // event carries the property.
                    case VersaoEsocial.V_S_01_01_00:
	                    break;
	                }
	                break;
	            // This case mirrors TRABALHADOR_NOME_PAI. NmMae is read only for the V02 versions,
	            // and the break under V_S_01_01_00 ends at the final return of "".
	            case FieldsEmployee.TRABALHADOR_NOME_MAE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Nascimento?.NmMae ?? result;
                    // This label has the same effect as leaving it out: the break reaches the
                    // final return with an empty result.
                    case VersaoEsocial.V_S_01_01_00:
	                    break;
	                }
	                break;
	            // PaisNascto is read from Nascimento on every version. Unlike the municipality and
	            // UF of birth, it is not blanked under V_S_01_01_00.
	            case FieldsEmployee.TRABALHADOR_PAIS_NASCIMENTO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Nascimento?.PaisNascto ?? result;
	                }
	            // CodMunic under Nascimento is returned only for the V02 versions. V_S_01_01_00
	            // returns the empty result explicitly, and any other version reaches the break and
	            // ends the same way.
	            case FieldsEmployee.TRABALHADOR_COD_MUNICIPIO_NASCIMENTO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Nascimento?.CodMunic ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // PaisNac is read from Nascimento on every version, through the default label,
	            // with "" when any link is null.
	            case FieldsEmployee.TRABALHADOR_PAIS_NACIONALIDADE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Nascimento?.PaisNac ?? result;
	                }
	            // Uf under Nascimento follows the same version split as the birth municipality:
	            // the value for V02 versions, "" for V_S_01_01_00 and for any unnamed version.
	            case FieldsEmployee.TRABALHADOR_UF_NASCIMENTO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Nascimento?.Uf ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // This is a presence flag rather than a value. It is "1" when an Endereco.Brasil
	            // object exists, whatever its contents, and "0" when it or any parent is null. It
	            // never falls back to "".
	            case FieldsEmployee.TRABALHADOR_RESIDE_BRASIL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        // The flag is computed apart from TRABALHADOR_RESIDE_EXTERIOR. For
	                        // example, an Endereco holding only Exterior gives "0" here and "1"
	                        // there, and if both objects exist both flags return "1".
	                        return admissao?.Trabalhador?.Endereco?.Brasil != null ? "1" : "0";
	                }
	            // Presence flag for Endereco.Exterior, built the same way: "1" only when the
	            // object exists, otherwise "0", on every version.
	            case FieldsEmployee.TRABALHADOR_RESIDE_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior != null ? "1" : "0";
	                }
	            // Cep comes from the Brasil address. A worker with only an Exterior address gets
	            // "" here because the chain stops at the null Brasil.
	            case FieldsEmployee.TRABALHADOR_BRASIL_CEP:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.Cep ?? result;
	                }
	            // TpLograd is read from the Brasil address, with "" when Brasil or any parent is
	            // missing, whatever the version.
	            case FieldsEmployee.TRABALHADOR_TIPO_LOGRADOURO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.TpLograd ?? result;
	                }
	            // DscLograd here belongs to the Brasil address. TRABALHADOR_LOGRADOURO_EXTERIOR
	            // reads a property of the same name from Exterior instead.
	            case FieldsEmployee.TRABALHADOR_DESC_LOGRADOURO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.DscLograd ?? result;
	                }
	            // NrLograd is read from Brasil as text and returned without any numeric parsing,
	            // so values stored as text come back unchanged.
	            case FieldsEmployee.TRABALHADOR_NUMERO_ENDERECO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.NrLograd ?? result;
	                }
	            // Complemento is taken from the Brasil address on every version, with "" when
	            // absent.
	            case FieldsEmployee.TRABALHADOR_COMPLEMENTO_ENDERECO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.Complemento ?? result;
	                }
	            // Bairro is taken from the Brasil address. The Exterior counterpart is handled by
	            // TRABALHADOR_BAIRRO_EXTERIOR.
	            case FieldsEmployee.TRABALHADOR_BAIRRO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.Bairro ?? result;
	                }
	            // This Uf is the one on the Brasil address, distinct from the Uf under Nascimento
	            // read by TRABALHADOR_UF_NASCIMENTO, and it is not blanked on any version.
	            case FieldsEmployee.TRABALHADOR_UF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.Uf ?? result;
	                }
	            // CodMunic is read from the Brasil address on every version. The CodMunic under
	            // Nascimento is a separate field with its own version rule.
	            case FieldsEmployee.TRABALHADOR_COD_MUNICIPIO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Brasil?.CodMunic ?? result;
	                }
	            // PaisResid is read from the Exterior address. It is "" whenever the worker has no
	            // Exterior node, even if a Brasil address exists.
	            case FieldsEmployee.TRABALHADOR_PAIS_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.PaisResid ?? result;
	                }
	            // DscLograd of the Exterior address is returned, the same property name as the
	            // Brasil address but reached through Exterior.
	            case FieldsEmployee.TRABALHADOR_LOGRADOURO_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.DscLograd ?? result;
	                }
	            // NrLograd of the Exterior address is returned as stored, on every version.
	            case FieldsEmployee.TRABALHADOR_NUMERO_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.NrLograd ?? result;
	                }
	            // Complemento of the Exterior address, with "" when Exterior or any parent is
	            // null.
	            case FieldsEmployee.TRABALHADOR_COMPLEMENTO_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.Complemento ?? result;
	                }
	            // Bairro of the Exterior address, read through the default label so the version
	            // has no effect.
	            case FieldsEmployee.TRABALHADOR_BAIRRO_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.Bairro ?? result;
	                }
	            // NmCid exists only on the Exterior path here. The Brasil address has no city-name
	            // field in this method and uses CodMunic instead.
	            case FieldsEmployee.TRABALHADOR_CIDADE_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.NmCid ?? result;
	                }
	            // CodPostal of the Exterior address is returned raw. The Brasil counterpart is Cep
	            // under TRABALHADOR_BRASIL_CEP.
	            case FieldsEmployee.TRABALHADOR_CODIGO_POSTAL_EXTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Endereco?.Exterior?.CodPostal ?? result;
	                }
	            // Utils.GetPhone receives FonePrinc, or "" when the contact is missing. The ?? is
	            // applied before the call, so this branch never hands the helper a null.
	            case FieldsEmployee.TRABALHADOR_TELEFONE_PRINC:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return Utils.GetPhone(admissao?.Trabalhador?.Contato?.FonePrinc ?? result);
	                }
	            // FonePrinc is read again and passed to Utils.GetDDD instead, so this field and
	            // TRABALHADOR_TELEFONE_PRINC are both derived from the one stored number.
	            case FieldsEmployee.TRABALHADOR_DDD_TELEFONE_PRINC:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return Utils.GetDDD(admissao?.Trabalhador?.Contato?.FonePrinc ?? result);
	                }
	            // FoneAlternat goes through Utils.GetPhone only for the V02 versions. V_S_01_01_00
	            // returns "" without calling the helper, and an unnamed version reaches the break
	            // and the final return.
	            case FieldsEmployee.TRABALHADOR_TELEFONE_ALTERNATIVO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return Utils.GetPhone(admissao?.Trabalhador?.Contato?.FoneAlternat ?? result);
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // This is the DDD counterpart of the alternate phone. It uses the same source and
	            // the same version rule, with Utils.GetDDD as the helper.
	            case FieldsEmployee.TRABALHADOR_DDD_TELEFONE_ALTERNATIVO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return Utils.GetDDD(admissao?.Trabalhador?.Contato?.FoneAlternat ?? result);
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // EmailPrinc is returned on every version, with no helper call, unlike the phone
	            // fields.
	            case FieldsEmployee.TRABALHADOR_EMAIL_PRINC:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Contato?.EmailPrinc ?? result;
	                }
	            // EmailAlternat is returned only for the V02 versions. The break under
	            // V_S_01_01_00 leads through the outer break to the final return of "".
	            case FieldsEmployee.TRABALHADOR_EMAIL_ALTERNATIVO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Contato?.EmailAlternat ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
                        break;
	                }
	                break;
	            // This flag checks only that an InfoDeficiencia node exists. The individual flags
	            // inside it are not consulted, so a node whose flags are all negative still gives
	            // "1".
	            case FieldsEmployee.TRABALHADOR_POSSUI_DEFICIENCIA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia != null ? "1" : "0";
	                }
	            // The deficiency flags split by version: V02_03_00 to V02_04_02 translate the
	            // stored value to S/N, while V02_05_00, V_S_01_01_00 and any other version return
	            // it as stored.
	            case FieldsEmployee.TRABALHADOR_DEF_FISICA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                        // The stored flag is compared with "1", and a missing value first
	                        // becomes "0". For example, "1" gives "S", while "0", null or any
	                        // other text gives "N".
	                        return (admissao?.Trabalhador?.InfoDeficiencia?.DefFisica ?? "0") == "1" ? "S" : "N";
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        // No translation happens here. Whatever DefFisica holds is returned
	                        // unchanged, and only a missing value is replaced by "N".
	                        return admissao?.Trabalhador?.InfoDeficiencia?.DefFisica ?? "N";
	                }
	            // DefVisual uses the same version split as DefFisica: compared with "1" for the
	            // older V02 versions, and passed through with an "N" default from V02_05_00 on.
	            case FieldsEmployee.TRABALHADOR_DEF_VISUAL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                        // A missing DefVisual defaults to "0" and so maps to "N". Only the
	                        // exact string "1" yields "S".
	                        return (admissao?.Trabalhador?.InfoDeficiencia?.DefVisual ?? "0") == "1" ? "S" : "N";
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.DefVisual ?? "N";
	                }
	            // DefAuditiva follows the same two-way version rule as the other deficiency flags.
	            case FieldsEmployee.TRABALHADOR_DEF_AUDITIVA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                        // The S/N mapping here means callers see the same letters whichever of
	                        // these four versions produced the event.
	                        return (admissao?.Trabalhador?.InfoDeficiencia?.DefAuditiva ?? "0") == "1" ? "S" : "N";
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.DefAuditiva ?? "N";
	                }
	            // DefMental uses the S/N translation for the older versions and a raw pass-through
	            // with an "N" default for the rest.
	            case FieldsEmployee.TRABALHADOR_DEF_MENTAL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                        return (admissao?.Trabalhador?.InfoDeficiencia?.DefMental ?? "0") == "1" ? "S" : "N";
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.DefMental ?? "N";
	                }
	            // DefIntelectual follows the same rule. "1" becomes "S" for V02_03_00 to
	            // V02_04_02, and later versions return the stored value.
	            case FieldsEmployee.TRABALHADOR_DEF_INTELECTUAL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                        return (admissao?.Trabalhador?.InfoDeficiencia?.DefIntelectual ?? "0") == "1" ? "S" : "N";
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.DefIntelectual ?? "N";
	                }
	            // ReabReadap shares the deficiency-flag version split, even though it lives in the
	            // same InfoDeficiencia node as the individual flags.
	            case FieldsEmployee.TRABALHADOR_REABILITADO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
                        case VersaoEsocial.V02_04_02:
	                        // For example, a V02_04_01 event with ReabReadap "1" gives "S", and
	                        // one with no InfoDeficiencia node gives "N".
	                        return (admissao?.Trabalhador?.InfoDeficiencia?.ReabReadap ?? "0") == "1" ? "S" : "N";
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.ReabReadap ?? "N";
	                }
	            // InfoCota is returned raw with a "" fallback. There is neither an S/N mapping nor
	            // a version split, unlike the flags above it.
	            case FieldsEmployee.TRABALHADOR_PREENCHE_COTA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.InfoCota ?? result;
	                }
	            // Observacao from InfoDeficiencia is returned on every version, "" when the node
	            // or the text is absent.
	            case FieldsEmployee.TRABALHADOR_DEF_OBSERVACAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
                        case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.InfoDeficiencia?.Observacao ?? result;
	                }
	            // IndPriEmpr is read only for the V02 versions. V_S_01_01_00 breaks and ends at
	            // the final return of "".
	            case FieldsEmployee.TRABALHADOR_PRIMEIRO_EMPREGO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.IndPriEmpr ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
                        break;
	                }
	                break;
	            // The same output field comes from differently named properties by layout:
	            // TpInscAnt for the V02 versions, TpInsc for V_S_01_01_00 and any other version
	            // through default.
	            case FieldsEmployee.SUCESSAO_TIPO_INSCRICAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        // Setting only TpInsc on a V02 event therefore still yields "" here,
	                        // because the older branch never looks at TpInsc.
	                        return admissao?.Vinculo?.SucessaoVinc?.TpInscAnt ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.SucessaoVinc?.TpInsc ?? result;
	                }
	            // This case follows the same split as the registration type. CnpjEmpregAnt is read
	            // for the V02 versions and NrInsc for V_S_01_01_00 and default.
	            case FieldsEmployee.SUCESSAO_NUMERO_INSCRICAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Vinculo?.SucessaoVinc?.CnpjEmpregAnt ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.SucessaoVinc?.NrInsc ?? result;
	                }
	            // MatricAnt keeps its name across layouts, so it is read from SucessaoVinc on
	            // every version.
	            case FieldsEmployee.SUCESSAO_MATRICULA_ANTERIOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.SucessaoVinc?.MatricAnt ?? result;
	                }
	            // DtTransf from SucessaoVinc is returned on every version, with "" when no
	            // SucessaoVinc node exists.
	            case FieldsEmployee.SUCESSAO_DATA_TRANSFERENCIA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.SucessaoVinc?.DtTransf ?? result;
	                }
	            // This is the only field here that calls ToString on the read value. When admissao
	            // or Vinculo is null the chain short-circuits to null and result is returned.
	            case FieldsEmployee.VINCULO_TIPO_REGIME_TRABALHISTA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.TpRegTrab.ToString() ?? result;
	                }
	            // tpProv sits under InfoRegimeTrab.InfoEstatutario, a different branch from the
	            // InfoCeletista fields below, so it is "" for events that only carry
	            // InfoCeletista.
	            case FieldsEmployee.VINCULO_TIPO_PROVIMENTO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoEstatutario?.tpProv ?? result;
	                }
	            // CodCateg is read from InfoContrato on every version.
	            case FieldsEmployee.VINCULO_CONTRATO_COD_CATEGORIA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.CodCateg ?? result;
	                }
	            // TpRegPrev is read directly from Vinculo, not from InfoRegimeTrab, on every
	            // version.
	            case FieldsEmployee.VINCULO_TIPO_REGIME_PREVIDENCIARIO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.TpRegPrev ?? result;
	                }
	            // DtAdm is read from InfoCeletista, so it is "" for an event whose regime data has
	            // no InfoCeletista node.
	            case FieldsEmployee.VINCULO_DATA_ADMISSAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.DtAdm ?? result;
	                }
	            // TpAdmissao is read from InfoCeletista on every version, with "" as the fallback.
	            case FieldsEmployee.VINCULO_TIPO_ADMISSAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.TpAdmissao ?? result;
	                }
	            // TpRegJor is read from InfoCeletista on every version and returned as stored.
	            case FieldsEmployee.JORNADA_TIPO_REGIME_TRABALHO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.TpRegJor ?? result;
	                }
	            // DtBase is parsed as an integer; a missing DtBase becomes "0". The TryParse
	            // result is discarded, so text that does not parse leaves mesDataBase at 0.
	            case FieldsEmployee.VINCULO_MES_DATABASE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        var _ = int.TryParse(admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.DtBase ?? "0", out var mesDataBase);
                            // The "00" format pads to two digits: 3 gives "03", 12 stays "12", and
                            // 0 from missing or unparsable input gives "00". This branch therefore
                            // returns "00" rather than "" when data is absent.
                            return mesDataBase.ToString("00") ?? result;
	                }
	            // CnpjSindCategProf is read from InfoCeletista and returned as stored, with no
	            // formatting.
	            case FieldsEmployee.SINDICATO_CNPJ:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.CnpjSindCategProf ?? result;
	                }
	            // DtOpcFGTS is read one level below InfoCeletista, through the FGTS node, so a
	            // missing FGTS node alone gives "".
	            case FieldsEmployee.VINCULO_DATA_OPTANTE_FGTS:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.FGTS?.DtOpcFGTS ?? result;
	                }
	            // NmCargo is read from InfoContrato on every version.
	            case FieldsEmployee.CARGO_NOME:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.NmCargo ?? result;
	                }
	            // NmFuncao is read from InfoContrato on every version, with "" when InfoContrato
	            // is missing.
	            case FieldsEmployee.FUNCAO_NOME:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.NmFuncao ?? result;
	                }
	            // UndSalFixo comes from Remuneracao under InfoContrato and is returned as stored.
	            case FieldsEmployee.REMUNERACAO_UN_SALARIO_FIXO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Remuneracao?.UndSalFixo ?? result;
	                }
	            // VrSalFx is returned as the stored text. No numeric parsing or culture-specific
	            // formatting happens here.
	            case FieldsEmployee.REMUNERACAO_VAL_SALARIO_FIXO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Remuneracao?.VrSalFx ?? result;
	                }
	            // DscSalVar is read from Remuneracao on every version.
	            case FieldsEmployee.REMUNERACAO_DESC_SALARIO_VARIAVEL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Remuneracao?.DscSalVar ?? result;
	                }
	            // DtTerm is read from Duracao, so it is "" for a contract without a Duracao node.
	            case FieldsEmployee.DURACAO_DATA_TERMINO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Duracao?.DtTerm ?? result;
	                }
	            // TpContr is read from Duracao on every version.
	            case FieldsEmployee.DURACAO_TIPO_CONTRATO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Duracao?.TpContr ?? result;
	                }
	            // ClauAssec is returned raw from Duracao, with the usual "" fallback.
	            case FieldsEmployee.DURACAO_CLAUSULA_ASSECURATORIA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Duracao?.ClauAssec ?? result;
	                }
	            // ObjDet is read from Duracao on every version.
	            case FieldsEmployee.DURACAO_OBJETO_DETERMINANTE_CONTRATACAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.Duracao?.ObjDet ?? result;
	                }
	            // NrInsc here comes from LocalTrabGeral under LocalTrabalho. It is unrelated to
	            // the NrInsc of SucessaoVinc used by SUCESSAO_NUMERO_INSCRICAO.
	            case FieldsEmployee.SERVICO_TRABALHO_INSCRICAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.NrInsc ?? result;
	                }
	            // NrProcJud is read from AlvaraJudicial on every version.
	            case FieldsEmployee.ALVARA_JUDICIAL_NUMERO_PROCESSO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.AlvaraJudicial?.NrProcJud ?? result;
	                }
	            // This is a presence flag: "1" when an AlvaraJudicial node exists, "0" otherwise,
	            // regardless of whether NrProcJud is filled.
	            case FieldsEmployee.ALVARA_JUDICIAL_POSSUI:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.AlvaraJudicial != null ? "1" : "0";
	                }
                // indexador[0] picks the dependent. The caller must pass an array with at least
                // one element whose first value is a valid position in Dependente. Dependente is
                // indexed without ?., so the list has to exist whenever Trabalhador does.
                case FieldsEmployee.DEPENDENTE_CPF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        // The ?. after the index covers a null element at that position, which
	                        // then falls back to "". For example, indexador {1} reads the second
	                        // dependent's CpfDep.
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.CpfDep ?? result;
	                }
	            // NmDep of the dependent at indexador[0] is read under the same indexing
	            // preconditions as DEPENDENTE_CPF.
	            case FieldsEmployee.DEPENDENTE_NOME:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.NmDep ?? result;
	                }
	            // DtNascto here belongs to the dependent, not to the worker's Nascimento node, and
	            // is selected by indexador[0].
	            case FieldsEmployee.DEPENDENTE_DATA_NASCIMENTO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.DtNascto ?? result;
	                }
	            // TpDep of the dependent at indexador[0] is returned on every version.
	            case FieldsEmployee.DEPENDENTE_TIPO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.TpDep ?? result;
	                }
	            // DepIRRF of the selected dependent is returned raw. No S/N translation is
	            // applied, unlike the deficiency flags.
	            case FieldsEmployee.DEPENDENTE_IRRF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.DepIRRF ?? result;
	                }
	            // DepSF of the selected dependent is returned as stored.
	            case FieldsEmployee.DEPENDENTE_SF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.DepSF ?? result;
	                }
	            // IncTrab of the selected dependent is returned as stored, with "" when the
	            // element or value is null.
	            case FieldsEmployee.DEPENDENTE_INCAPACIDADE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Dependente[indexador[0]]?.IncTrab ?? result;
	                }
	            // Only two version labels are listed, but default makes every version read
	            // TreiCap. Other labels could be added or removed without changing the result.
	            case FieldsEmployee.TREINAMENTO_CAPACITACAO_COD:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        // TreiCap is indexed with ?[, so a missing list yields "" rather than
	                        // failing. The index in indexador[0] must still lie within the list
	                        // when it exists.
	                        return admissao?.Vinculo?.InfoContrato?.TreiCap?[indexador[0]]?.CodTreiCap ?? result;
	                }
	            // CBOCargo is read from InfoContrato on every version.
	            case FieldsEmployee.CARGO_CBO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.CBOCargo ?? result;
	                }
	            // CBOFuncao is read from InfoContrato on every version.
	            case FieldsEmployee.FUNCAO_CBO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.CBOFuncao ?? result;
	                }
	            // DscJorn comes from HorContratual under InfoContrato, with "" when HorContratual
	            // is missing.
	            case FieldsEmployee.JORNADA_DESCRICAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.HorContratual?.DscJorn ?? result;
	                }
	            // QtdHrsSem is returned as text from HorContratual and is not converted to a
	            // number here.
	            case FieldsEmployee.JORNADA_QUANTIDADE_HORAS_SEMANAIS:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.HorContratual?.QtdHrsSem ?? result;
	                }
	            // TpJornada is read from HorContratual on every version.
	            case FieldsEmployee.JORNADA_TIPO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.HorContratual?.TpJornada ?? result;
	                }
	            // NmSoc is read from Trabalhador on every version and is independent of NmTrab.
	            case FieldsEmployee.TRABALHADOR_NOME_SOCIAL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.NmSoc ?? result;
	                }
	            // TrabAposent under Aposentadoria is returned only for the V02 versions.
	            // V_S_01_01_00 returns "" explicitly, and any other version reaches the break and
	            // the final return.
	            case FieldsEmployee.TRABALHADOR_APOSENTADO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Aposentadoria?.TrabAposent ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // The TrabEstrangeiro fields share one rule: the value for V02 versions, "" for
	            // V_S_01_01_00 and for any version not named. DtChegada is the first of them.
	            case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_DATA_CHEGADA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.TrabEstrangeiro?.DtChegada ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // ClassTrabEstrang follows the same V02-only rule as the other TrabEstrangeiro
	            // fields.
	            case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_CLASS_TRAB_ESTRANGEIRO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.TrabEstrangeiro?.ClassTrabEstrang ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // CasadoBr is returned only for the V02 versions and is "" otherwise.
	            case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_CASADO_BR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.TrabEstrangeiro?.CasadoBr ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // FilhosBr is returned only for the V02 versions. The explicit return under
	            // V_S_01_01_00 and the break after the switch both end with "".
	            case FieldsEmployee.TRABALHADOR_ESTRANGEIRO_FILHOS:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.TrabEstrangeiro?.FilhosBr ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // IMIGRANTE is "1" when a TrabImig node exists and "0" when it or any parent is
	            // null, on every version.
	            case FieldsEmployee.IMIGRANTE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.TrabImig != null ? "1" : "0";
	                }
	            // TmpResid is read from TrabImig. Unlike the TrabEstrangeiro fields, it is not
	            // blanked for V_S_01_01_00.
	            case FieldsEmployee.IMIGRANTE_TEMPO_RESIDENCIA:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.TrabImig?.TmpResid ?? result;
	                }
	            // CondIng is read from TrabImig on every version.
	            case FieldsEmployee.IMIGRANTE_CONDICAO_INGRESSO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.TrabImig?.CondIng ?? result;
	                }
	            // AcumCargo is read from InfoContrato on every version.
	            case FieldsEmployee.CARGO_ACUMULAVEL:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.AcumCargo ?? result;
	                }
	            // The MudancaCPF fields are read from Vinculo on every version. CpfAnt is "" when
	            // no MudancaCPF node exists.
	            case FieldsEmployee.MUDANCA_CPF_CPF_ANT:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.MudancaCPF?.CpfAnt ?? result;
	                }
	            // MatricAnt here is under MudancaCPF. It is a different property from the
	            // MatricAnt under SucessaoVinc.
	            case FieldsEmployee.MUDANCA_CPF_MATRICULA_ANT:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.MudancaCPF?.MatricAnt ?? result;
	                }
	            // DtAltCPF is read from MudancaCPF on every version.
	            case FieldsEmployee.MUDANCA_CPF_DT_ALT_CPF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.MudancaCPF?.DtAltCPF ?? result;
	                }
                // Observacao from MudancaCPF is returned unchanged, separate from the Observacao
                // under InfoDeficiencia.
                case FieldsEmployee.MUDANCA_CPF_OBSERVACAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.MudancaCPF?.Observacao ?? result;
	                }
	            // NovoCPF is read from MudancaCPF on every version.
	            case FieldsEmployee.MUDANCA_CPF_NOVO_CPF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.MudancaCPF?.NovoCPF ?? result;
	                }
	            // CodCargo is returned only for the V02 versions. V_S_01_01_00 gives "", while
	            // NmCargo and CBOCargo stay readable on every version.
	            case FieldsEmployee.CARGO_CODIGO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Vinculo?.InfoContrato?.CodCargo ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // CodFuncao uses the same V02-only rule as CodCargo.
	            case FieldsEmployee.FUNCAO_CODIGO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Vinculo?.InfoContrato?.CodFuncao ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // NisTrab is read only for the V02 versions. Under V_S_01_01_00 this field is
	            // always "", whatever the event holds.
	            case FieldsEmployee.TRABALHADOR_NIS:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.NisTrab ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // The Ctps fields are read on every version, unlike the Ric, Rg and Rne fields
	            // below.
	            case FieldsEmployee.DOCUMENTOS_CTPS_NR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Ctps?.NrCtps ?? result;
	                }
	            // SerieCtps is read from Ctps on every version.
	            case FieldsEmployee.DOCUMENTOS_CTPS_SERIE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Ctps?.SerieCtps ?? result;
	                }
	            // UfCtps is read from Ctps on every version, with "" when Documentos or Ctps is
	            // missing.
	            case FieldsEmployee.DOCUMENTOS_CTPS_UF:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Ctps?.UfCtps ?? result;
	                }
	            // The Ric fields are V02-only. NrRic gives "" for V_S_01_01_00 and for any unnamed
	            // version.
	            case FieldsEmployee.DOCUMENTOS_RIC_NR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Ric?.NrRic ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // OrgaoEmissor under Ric uses the V02-only rule.
	            case FieldsEmployee.DOCUMENTOS_RIC_ORGAO_EMISSOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Ric?.OrgaoEmissor ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // DtExped under Ric uses the V02-only rule.
	            case FieldsEmployee.DOCUMENTOS_RIC_DT_EXPED:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Ric?.DtExped ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // NrRg is returned only for the V02 versions, the same as the other Rg fields
	            // except the issuer UF.
	            case FieldsEmployee.DOCUMENTOS_RG_NR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Rg?.NrRg ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // OrgaoEmissor under Rg is returned only for the V02 versions.
	            // DOCUMENTOS_RG_UF_EMISSOR derives its value from the same property.
	            case FieldsEmployee.DOCUMENTOS_RG_ORGAO_EMISSOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Rg?.OrgaoEmissor ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // This case differs from the other Rg fields: it names V_S_01_01_00 among its
	            // labels and has no default. Any version not listed reaches the break and the
	            // final return of "".
	            case FieldsEmployee.DOCUMENTOS_RG_UF_EMISSOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                        // The UF is derived from the Rg issuer text, not read from a property
	                        // of its own.
	                        var orgaoEmissor = admissao?.Trabalhador?.Documentos?.Rg?.OrgaoEmissor;
	                        // When the text has at least two characters, only its last two are
	                        // kept; for example, "ABCDE" gives "DE". A one-character value is
	                        // returned unchanged, and a null value fails the length test and falls
	                        // back to "".
	                        if (orgaoEmissor?.Length > 1)
	                        {
	                            orgaoEmissor = orgaoEmissor?.Substring(orgaoEmissor.Length - 2) ?? result;
	                        }
	                        return orgaoEmissor ?? result;
	                }
	                break;
	            // DtExped under Rg is returned only for the V02 versions.
	            case FieldsEmployee.DOCUMENTOS_RG_DT_EXPED:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Rg?.DtExped ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // The Rne fields use the V02-only rule. NrRne is "" for V_S_01_01_00.
	            case FieldsEmployee.DOCUMENTOS_RNE_NR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Rne?.NrRne ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // OrgaoEmissor under Rne is returned only for the V02 versions.
	            case FieldsEmployee.DOCUMENTOS_RNE_ORGAO_EMISSOR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Rne?.OrgaoEmissor ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // DtExped under Rne is returned only for the V02 versions.
	            case FieldsEmployee.DOCUMENTOS_RNE_DT_EXPED:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Rne?.DtExped ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // The Oc fields are read on every version through default, unlike Ric, Rg and Rne.
	            case FieldsEmployee.DOCUMENTOS_OC_NR:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Oc?.NrOc ?? result;
	                }
	            // DtExped under Oc is returned on every version.
	            case FieldsEmployee.DOCUMENTOS_OC_DT_EXPED:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Oc?.DtExped ?? result;
	                }
	            // DtValid under Oc is returned on every version, with "" when Oc is missing.
	            case FieldsEmployee.DOCUMENTOS_OC_DT_VALID:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Oc?.DtValid ?? result;
	                }
	            // Cnh is split: NrRegCnh and DtExped are V02-only, while DtValid, DtPriHab and
	            // CategoriaCnh are read on every version.
	            case FieldsEmployee.DOCUMENTOS_CNH_NR_REG:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Cnh?.NrRegCnh ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // DtExped under Cnh is returned only for the V02 versions and is "" otherwise.
	            case FieldsEmployee.DOCUMENTOS_CNH_DT_EXPED:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                        return admissao?.Trabalhador?.Documentos?.Cnh?.DtExped ?? result;
	                    case VersaoEsocial.V_S_01_01_00:
	                        return result;
	                }
	                break;
	            // DtValid under Cnh is returned on every version, unlike the Cnh registration
	            // number.
	            case FieldsEmployee.DOCUMENTOS_CNH_DT_VALID:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Cnh?.DtValid ?? result;
	                }
	            // DtPriHab under Cnh is returned on every version.
	            case FieldsEmployee.DOCUMENTOS_CNH_DT_PRI_HAB:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Cnh?.DtPriHab ?? result;
	                }
	            // CategoriaCnh is returned on every version, as stored.
	            case FieldsEmployee.DOCUMENTOS_CNH_CAT:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Trabalhador?.Documentos?.Cnh?.CategoriaCnh ?? result;
	                }
	            // TpInsc is read from LocalTrabGeral. It pairs with SERVICO_TRABALHO_INSCRICAO,
	            // which reads NrInsc from the same node.
	            case FieldsEmployee.SERVICO_TIPO_INSCRICAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoContrato?.LocalTrabalho?.LocalTrabGeral?.TpInsc ?? result;
	                }
	            // IndAdmissao is read from InfoCeletista on every version.
	            case FieldsEmployee.VINCULO_INDICATIVO_ADMISSAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.IndAdmissao ?? result;
	                }
	            // NatAtividade is read from InfoCeletista on every version.
	            case FieldsEmployee.VINCULO_NATUREZA_ATIVIDADE:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.NatAtividade ?? result;
	                }
	            // OpcFGTS is read from the FGTS node under InfoCeletista. It pairs with
	            // VINCULO_DATA_OPTANTE_FGTS from the same node.
	            case FieldsEmployee.VINCULO_OPTANTE_FGTS:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.FGTS?.OpcFGTS ?? result;
	                }
	            case FieldsEmployee.EVENTO_DATA_ALTERACAO:
	                switch (EventoEsocial.Versao)
	                {
	                    case VersaoEsocial.V02_03_00:
	                    case VersaoEsocial.V02_04_00:
	                    case VersaoEsocial.V02_04_01:
	                    case VersaoEsocial.V02_04_02:
	                    case VersaoEsocial.V02_05_00:
	                    case VersaoEsocial.V_S_01_01_00:
	                    default:
	                        // This field reads DtAdm, the same source as VINCULO_DATA_ADMISSAO, so
	                        // the two always return identical text.
	                        return admissao?.Vinculo?.InfoRegimeTrab?.InfoCeletista?.DtAdm ?? result;
	                }
	        }

	        // This return is reached for any FieldsEmployee value not handled above and for every
	        // branch that breaks out. For example, TRABALHADOR_NOME_MAE on V_S_01_01_00 ends here
	        // with "".
	        return result;
	    }

        #endregion
    }
}
