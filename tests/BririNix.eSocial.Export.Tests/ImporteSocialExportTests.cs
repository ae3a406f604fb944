using System;
using System.Text;
using BririNix.eSocial.Export;
using Xunit;

namespace BririNix.eSocial.Export.Tests
{
    // One class: the export keeps its documents, services and log in static fields, so the tests
    // must not run in parallel. Each test uses its own document/registration key.
    public class ImporteSocialExportTests
    {
        const string Ns = "http://www.esocial.gov.br/schema/evt/";

        // An eSocial "retornoEventoCompleto": the event as sent plus, optionally, its receipt; base64 as the host passes it.
        static string Xml(string evt, string version, string body, string recibo = null, string id = "1") => Convert.ToBase64String(Encoding.UTF8.GetBytes(
            "<eSocial xmlns=\"http://www.esocial.gov.br/schema/download/retornoEventoCompleto/v1_0_0\"><retornoEventoCompleto>" +
            $"<evento><eSocial xmlns=\"{Ns}{evt}/{version}\"><{evt} Id=\"ID{id}\">{body}</{evt}></eSocial></evento>" +
            (recibo == null ? "" : $"<recibo><eSocial><retornoEvento><recibo><nrRecibo>{recibo}</nrRecibo></recibo></retornoEvento></eSocial></recibo>") +
            "</retornoEventoCompleto></eSocial>"));

        static readonly string Admissao = Xml("evtAdmissao", "v_S_01_01_00",
            "<trabalhador><cpfTrab>11122233344</cpfTrab><dependente><nmDep>Bia</nmDep></dependente><dependente><nmDep>Caio</nmDep></dependente></trabalhador>" +
            "<vinculo><infoRegimeTrab><infoCeletista><dtAdm>2020-01-10</dtAdm></infoCeletista></infoRegimeTrab></vinculo>", "1.1.1", "A");

        [Fact]
        public void EmployeeEventsAreOrderedByDateAndRead()
        {
            const string doc = "11111111";
            ImporteSocialExport.CreateImport(doc);
            ImporteSocialExport.AddXml(Xml("evtAltContratual", "v_S_01_01_00",
                "<altContratual><dtAlteracao>2022-03-01</dtAlteracao><vinculo><infoContrato><nmCargo>Gerente</nmCargo></infoContrato></vinculo></altContratual>", "1.1.3", "C"), doc);
            ImporteSocialExport.AddXml(Admissao, doc);
            ImporteSocialExport.AddXml(Xml("evtAltCadastral", "v02_05_00",
                "<alteracao><dtAlteracao>2021-05-01</dtAlteracao><dadosTrabalhador><nmTrab>Ana Souza</nmTrab></dadosTrabalhador></alteracao>", "1.1.2", "B"), doc);
            ImporteSocialExport.RunProcessXml(doc);

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal(3, ImporteSocialExport.GetLength(doc));
            Assert.Equal("evtAdmissao|evtAltCadastral|evtAltContratual", string.Join("|",
                ImporteSocialExport.GetEventName(1, doc), ImporteSocialExport.GetEventName(2, doc), ImporteSocialExport.GetEventName(3, doc)));
            Assert.Equal("2021-05-01", ImporteSocialExport.GetDateEvent(2, doc));
            Assert.Equal("V02_05_00", ImporteSocialExport.GetVersionEvent(2, doc));
            Assert.Equal("11122233344", ImporteSocialExport.GetPropertyValueByName(1, "trabalhador_cpf", doc));
            Assert.Equal(2, ImporteSocialExport.GetSizeArrayByName(1, "TRABALHADOR_DEPENDENTES", doc));
            Assert.Equal("Caio", ImporteSocialExport.GetPropertyValueByNameArray(1, "DEPENDENTE_NOME", "1", doc));
            Assert.Equal("Ana Souza", ImporteSocialExport.GetPropertyValueByName(2, "TRABALHADOR_NOME", doc));
            Assert.Equal("Gerente", ImporteSocialExport.GetPropertyValueByName(3, "CARGO_NOME", doc));
            Assert.Equal("", ImporteSocialExport.GetPropertyValueByName(1, "NO_SUCH_FIELD", doc));

            // Movements count down from the newest event.
            ImporteSocialExport.ConverterOrderToMovto(doc);
            Assert.Equal(3, ImporteSocialExport.GetMovtoAdmissao(doc));
            Assert.Equal(1, ImporteSocialExport.GetLastMovtoAltContratual(doc));
            Assert.Equal(2, ImporteSocialExport.GetLastMovtoAltCadastral(doc));
            Assert.Equal("IDA", ImporteSocialExport.GetIdEventoByMovto(3, doc));
            Assert.Equal("evtAltCadastral", ImporteSocialExport.GetEventNameB(2, doc));
            Assert.Equal("11122233344", ImporteSocialExport.GetValueByMovtoNameField(3, "TRABALHADOR_CPF", "0", doc));
            Assert.Equal("1.1.3", ImporteSocialExport.GetNumeroRecibo(1, doc));
            Assert.Equal("V_S_01_01_00", ImporteSocialExport.GetVersionEventInitialA(doc));
            Assert.Contains("\"IdMovto\":3", ImporteSocialExport.GetLogSerialized(3));
        }

        [Fact]
        public void NonEmployeeEventsAreRead()
        {
            const string doc = "22222222";
            ImporteSocialExport.CreateImport(doc);
            ImporteSocialExport.AddXml(Xml("evtTSVTermino", "v_S_01_01_00",
                "<ideTrabSemVinculo><cpfTrab>555</cpfTrab></ideTrabSemVinculo><infoTSVTermino><dtTerm>2023-12-20</dtTerm><nrProcTrab>0001</nrProcTrab>" +
                "<verbasResc><dmDev><ideDmDev>A</ideDmDev></dmDev><dmDev><ideDmDev>B</ideDmDev></dmDev></verbasResc></infoTSVTermino>", id: "T"), doc);
            ImporteSocialExport.AddXml(Xml("evtTSVInicio", "v_S_01_01_00",
                "<trabalhador><cpfTrab>555</cpfTrab></trabalhador><infoTSVInicio><dtInicio>2023-02-01</dtInicio></infoTSVInicio>", id: "I"), doc);
            ImporteSocialExport.AddXml(Xml("evtTSVAltContr", "v_S_01_01_00",
                "<infoTSVAlteracao><dtAlteracao>2023-06-01</dtAlteracao><infoComplementares><cargoFuncao><nmCargo>Assistente</nmCargo></cargoFuncao></infoComplementares></infoTSVAlteracao>", id: "M"), doc);
            ImporteSocialExport.RunProcessXml(doc);

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal("2023-02-01", ImporteSocialExport.GetPropertyValueByName(1, "CONTRATO_DATA_INICIO", doc));
            Assert.Equal("Assistente", ImporteSocialExport.GetPropertyValueByName(2, "CARGO_NOME", doc));
            Assert.Equal("0001", ImporteSocialExport.GetPropertyValueByName(3, "NUMERO_PROCESSO_TRABALHISTA", doc));
            Assert.Equal(2, ImporteSocialExport.GetSizeArrayByName(3, "DEMONSTRATIVO_VALORES_DEVIDO", doc));

            // A return without a receipt reads back the number the host assigns; one with a receipt keeps its own.
            ImporteSocialExport.ConverterOrderToMovto(doc);
            Assert.Equal("", ImporteSocialExport.GetNumeroRecibo(1, doc));
            ImporteSocialExport.SetNumeroReciboByMovto(1, "9.9.9", doc);
            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal("9.9.9", ImporteSocialExport.GetNumeroRecibo(1, doc));
        }

        [Fact]
        public void DefaultReceiptGoesOnlyToItsDocument()
        {
            string inicio = Xml("evtTSVInicio", "v_S_01_01_00", "<trabalhador><cpfTrab>555</cpfTrab></trabalhador><infoTSVInicio><dtInicio>2023-02-01</dtInicio></infoTSVInicio>");
            foreach (string doc in new[] { "13131313", "14141414" })
            {
                ImporteSocialExport.CreateImport(doc);
                ImporteSocialExport.AddXml(inicio, doc);
                ImporteSocialExport.RunProcessXml(doc);
                ImporteSocialExport.ConverterOrderToMovto(doc);
            }

            ImporteSocialExport.SetNumeroReciboDefaultImportacao("7.7.7", "13131313");
            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal("7.7.7", ImporteSocialExport.GetNumeroRecibo(1, "13131313"));
            Assert.Equal("", ImporteSocialExport.GetNumeroRecibo(1, "14141414"));
        }

        [Fact]
        public void NonEmployeeChangeUnderOlderLayoutReadsWorkerNis()
        {
            const string doc = "88888888";
            ImporteSocialExport.CreateImport(doc);
            ImporteSocialExport.AddXml(Xml("evtTSVAltContr", "v2_5_00",
                "<ideEmpregador><tpInsc>1</tpInsc><nrInsc>88888888</nrInsc></ideEmpregador><ideTrabSemVinculo><cpfTrab>555</cpfTrab><nisTrab>12026498764</nisTrab></ideTrabSemVinculo>" +
                "<infoTSVAlteracao><dtAlteracao>2018-06-01</dtAlteracao></infoTSVAlteracao>"), doc);
            ImporteSocialExport.RunProcessXml(doc);

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal("12026498764", ImporteSocialExport.GetPropertyValueByName(1, "TRABALHADOR_NIS", doc));
        }

        [Fact]
        public void EstablishmentsAreOrderedByValidityAndRead()
        {
            string S1005(string infoEstab, string recibo) => Xml("evtTabEstab", "v_S_01_01_00",
                "<ideEvento><tpAmb>1</tpAmb></ideEvento><ideEmpregador><tpInsc>1</tpInsc><nrInsc>33333333</nrInsc></ideEmpregador><infoEstab>" + infoEstab + "</infoEstab>", recibo);
            ImporteSocialExport.CreateImportService("33333333");
            ImporteSocialExport.AddXmlServices(S1005("<alteracao><ideEstab><nrInsc>33333333000190</nrInsc><iniValid>2022-01</iniValid></ideEstab>" +
                "<dadosEstab><cnaePrep>4711302</cnaePrep></dadosEstab><novaValidade><iniValid>2022-07</iniValid></novaValidade></alteracao>", "1.5.2"));
            ImporteSocialExport.AddXmlServices(S1005("<inclusao><ideEstab><nrInsc>33333333000190</nrInsc><iniValid>2019-01</iniValid></ideEstab>" +
                "<dadosEstab><cnaePrep>4711301</cnaePrep></dadosEstab></inclusao>", "1.5.1"));
            ImporteSocialExport.ProcessServices();
            ImporteSocialExport.OrderServices("33333333");

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal(2, ImporteSocialExport.GetSizeServices("33333333"));
            Assert.Equal("V_S_01_01_00", ImporteSocialExport.GetVersionEventServices(1));
            Assert.Equal("1", ImporteSocialExport.GetFieldServices(1, "ESTABLECIMENTO_INCLUSAO"));
            Assert.Equal("4711301", ImporteSocialExport.GetFieldServices(1, "INCLUSAO_DADOS_ESTABELECIMENTO_CNAEPREP"));
            Assert.Equal("2022-07", ImporteSocialExport.GetFieldServices(2, "ALTERACAO_ESTABELECIMENTO_NOVA_VALIDADE_INIVALID"));
            Assert.Equal("33333333", ImporteSocialExport.GetFieldServices(2, "EMPREGADOR_NRINSC"));
            Assert.Equal("1.5.2", ImporteSocialExport.GetFieldServices(2, "RECIBO_NRRECIBO"));
            Assert.Equal("", ImporteSocialExport.GetFieldServices(2, "NO_SUCH_FIELD"));
        }

        [Fact]
        public void EstablishmentExclusionIsOrderedFirst()
        {
            string S1005(string infoEstab, string recibo) => Xml("evtTabEstab", "v_S_01_01_00",
                "<ideEmpregador><tpInsc>1</tpInsc><nrInsc>55555555</nrInsc></ideEmpregador><infoEstab>" + infoEstab + "</infoEstab>", recibo);
            ImporteSocialExport.CreateImportService("55555555");
            ImporteSocialExport.AddXmlServices(S1005("<inclusao><ideEstab><nrInsc>55555555000190</nrInsc><iniValid>2019-01</iniValid></ideEstab></inclusao>", "1.5.1"));
            ImporteSocialExport.AddXmlServices(S1005("<exclusao><ideEstab><nrInsc>55555555000190</nrInsc><iniValid>2019-01</iniValid></ideEstab></exclusao>", "1.5.3"));
            ImporteSocialExport.ProcessServices();
            ImporteSocialExport.OrderServices("55555555");

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal("1.5.3", ImporteSocialExport.GetFieldServices(1, "RECIBO_NRRECIBO"));
            Assert.Equal("1", ImporteSocialExport.GetFieldServices(2, "ESTABLECIMENTO_INCLUSAO"));

            // A document that is not XML still fails the processing.
            ImporteSocialExport.CreateImportService("66666666");
            ImporteSocialExport.AddXmlServices(Convert.ToBase64String(Encoding.UTF8.GetBytes(new string('x', 120))));
            ImporteSocialExport.ProcessServices();
            Assert.True(ImporteSocialExport.HasErrorLastOperation());
        }

        [Fact]
        public void OlderContractChangeReadsPayUnitBesideAmount()
        {
            const string doc = "77777777";
            ImporteSocialExport.CreateImport(doc);
            ImporteSocialExport.AddXml(Xml("evtAltContratual", "v02_04_00",
                "<altContratual><dtAlteracao>2018-03-01</dtAlteracao><infoContrato><remuneracao><vrSalFx>2500.00</vrSalFx><undSalFixo>5</undSalFixo></remuneracao></infoContrato></altContratual>"), doc);
            ImporteSocialExport.RunProcessXml(doc);

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal("2500.00", ImporteSocialExport.GetPropertyValueByName(1, "REMUNERACAO_VAL_SALARIO_FIXO", doc));
            Assert.Equal("5", ImporteSocialExport.GetPropertyValueByName(1, "REMUNERACAO_UN_SALARIO_FIXO", doc));
        }

        [Fact]
        public void DocumentKeyWithSpacesKeepsItsEntry()
        {
            const string doc = " 12121212 ";
            ImporteSocialExport.AddXml(Admissao, doc);
            ImporteSocialExport.AddXml(Admissao, doc);

            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal(2, ImporteSocialExport.GetLength(doc));
        }

        [Fact]
        public void BadInputIsRefused()
        {
            const string doc = "44444444";
            ImporteSocialExport.CreateImport(doc);
            ImporteSocialExport.AddXml("", doc);
            Assert.True(ImporteSocialExport.HasErrorLastOperation());
            ImporteSocialExport.AddXml("%%not base64", doc);
            Assert.True(ImporteSocialExport.HasErrorLastOperation());
            ImporteSocialExport.AddXml(Admissao, doc);
            Assert.False(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal(1, ImporteSocialExport.GetLength(doc));

            // An admission without its admission date (dtAdm) fails the run.
            ImporteSocialExport.AddXml(Xml("evtAdmissao", "v_S_01_01_00", "<trabalhador><cpfTrab>1</cpfTrab></trabalhador>"), doc);
            ImporteSocialExport.RunProcessXml(doc);
            Assert.True(ImporteSocialExport.HasErrorLastOperation());

            // Only start, alteration and end events are imported; a run left with none is refused.
            ImporteSocialExport.CreateImport(doc);
            ImporteSocialExport.AddXml(Xml("evtDeslig", "v_S_01_01_00", "<infoDeslig><dtDeslig>2024-01-01</dtDeslig></infoDeslig>"), doc);
            ImporteSocialExport.RunProcessXml(doc);
            Assert.True(ImporteSocialExport.HasErrorLastOperation());
            Assert.Equal(0, ImporteSocialExport.GetLength(doc));
        }
    }
}
