/*
 * Turns one DataRow into the JSON text of a Contador: GerarJson fills the accountant fields
 * through ObterContador, attaches the address from ObterEndereco and serializes the result with
 * Newtonsoft.Json. LerCampo reads every value as text from the column whose name it is given, so
 * the row must contain all of those columns. Serialization uses DefaultValueHandling.Ignore, so
 * fields left empty in the row are dropped from the JSON instead of appearing as empty strings.
 */
using atendimento.Enums;
using Dominio.Modelo.DorleVex;
using System;
using System.Data;
using 꽋;

namespace TorreTro.Utilidades
{
    public class MetodosContador : MetodosBase
    {
        public atendimento.Enums.GeneralReturns GerarJson(DataRow linha, out string json, bool opcao = false)
        {
            Contador contador = new Contador();

            try
            {
                contador = ObterContador(linha);
                // ObterContador leaves Endereco unset, so the address has to be attached here
                // before serialization or the address key would be missing from the JSON.
                contador.Endereco = ObterEndereco(linha);

                // Ignore drops any property equal to its default; for example, a blank Bairro cell
                // gives "", which equals its DefaultValue of "", so no neighborhood key is
                // written.
                Newtonsoft.Json.JsonSerializerSettings configuracoes = new Newtonsoft.Json.JsonSerializerSettings()
                {
                    DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore
                };

                json = Newtonsoft.Json.JsonConvert.SerializeObject(contador, configuracoes);
                // Success is the only value returned; any failure leaves through the catch block
                // as an exception.
                return GeneralReturns.Success;
            }
            catch (Exception ex)
            {
                // The caught exception is replaced by a plain Exception whose message is a text
                // prefix followed by the original message, so callers see that text but not the
                // original exception type.
                throw new Exception(a.gv.꽬꽆() + ex.Message);
            }
        }

        private Endereco ObterEndereco(DataRow linha)
        {
            return new Endereco()
            {
                Pais = LerCampo(linha, a.gv.꽬꽏()),
                Cep = LerCampo(linha, a.gv.꽬꾑()),
                TipoLogradouro = LerCampo(linha, a.gv.꽬꼱()),
                Logradouro = LerCampo(linha, a.gv.꽬꾊()),
                Numero = LerCampo(linha, a.gv.꽬꽟()),
                Complemento = LerCampo(linha, a.gv.꽬꽌()),
                Uf = LerCampo(linha, a.gv.꽬꼫()),
                Cidade = LerCampo(linha, a.gv.꽏꽐()),
                Bairro = LerCampo(linha, a.gv.꽬꽤()),
            };
        }

        private Contador ObterContador(DataRow linha)
        {
            return new Contador()
            {
                Cpf = LerCampo(linha, a.gv.꽴꾐()),                         // CPF
                Nome = LerCampo(linha, a.gv.꽬꾂()),                        // Nome
                Categoria = LerCampo(linha, a.gv.꽬꽖()),                   // Categoria
                Codigo = LerCampo(linha, a.gv.꾇꽢()),                      // CRC Codigo
                NumeroCrc = LerCampo(linha, a.gv.꽬꾔()),                   // CRC Nr
                SequencialCrc = LerCampo(linha, a.gv.꽬꽢()),               // CRC Sequencial
                UfEmissorCrc = LerCampo(linha, a.gv.꽬꾋()),                // CRC UF
                VencimentoCrc = 꾈(LerCampo(linha, a.gv.꽬꽐())),           // CRC Dt Vencimento
                NumeroRg = LerCampo(linha, a.gv.꽬꼾()),                    // RG Nro
                OrgaoEmissorRg = LerCampo(linha, a.gv.꽬꼩()),              // RG Orgao Emissor
                UfRg = LerCampo(linha, a.gv.꽬꼘()),                        // RG UF
                VencimentoRg = 꾈(LerCampo(linha, a.gv.꽬꼣())),            // RG Vencimento
                CertificadoDigital = LerCampo(linha, a.gv.꽬꼮()),          // Certificado Digital
                RazaoSocialEmpresa = LerCampo(linha, a.gv.꽬꾗()),          // nome empresario
                CnpjEmpresa = LerCampo(linha, a.gv.꽗꽼()),                 // CNPJ empresa
                CrcEscritorio = LerCampo(linha, a.gv.꽬꽯()),               // CRC Empresa
                Telefone = 꼨(LerCampo(linha, a.gv.꽬꽻())),                // Fone
                Emails = 꽫(LerCampo(linha, a.gv.꽬꽥())),                  // E-mail
            };
        }

        /// <summary>
        /// Throws when the row has no column of that name; a DBNull cell becomes "" through
        /// ToString, so empty values come back as empty strings, never null.
        /// </summary>
        private String LerCampo(DataRow linha, String campo)
        {
            return linha[campo].ToString();
        }

    }
}
