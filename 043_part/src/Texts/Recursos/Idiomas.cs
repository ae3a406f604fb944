namespace Recursos
{
    /// <summary>
    /// Hidden string table Recursos.Idiomas (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// Entries 100, 101 and 106 to 140 are read only by classes written for the project (EnvioAutomatico
    /// ConsultasAtendimento, EnvioMensagem): they are not the product's hidden values but values
    /// the project does not have, so hv fails plainly, saying so.
    /// </summary>
    internal static partial class Idiomas
    {
        public static string InicioProcessamento() => hc[0] ?? hd(0, 0, 0);
        public static string Terminador() => hc[1] ?? hd(1, 0, 0);
        public static string ErroEnvioMensagem() => hc[2] ?? hd(2, 0, 0);
        public static string Separador() => hc[3] ?? hd(3, 0, 0);
        public static string ParadaSolicitada() => hc[4] ?? hd(4, 0, 0);
        public static string ProcessamentoCancelado() => hc[5] ?? hd(5, 0, 0);
        public static string ErroVerificacaoParada() => hc[6] ?? hd(6, 0, 0);
        public static string FimProcessamento() => hc[7] ?? hd(7, 0, 0);
        public static string TextoPadrao() => hc[8] ?? hd(8, 0, 0);
        public static string TabelaCodigos() => hc[9] ?? hd(9, 0, 0);
        public static string ColunaCodigo() => hc[10] ?? hd(10, 0, 0);
        public static string TabelaMensagens() => hc[11] ?? hd(11, 0, 0);
        public static string ColunaId() => hc[12] ?? hd(12, 0, 0);
        public static string ColunaCertificado() => hc[13] ?? hd(13, 0, 0);
        public static string MensagemSemCertificado() => hc[14] ?? hd(14, 0, 0);
        public static string ColunaEmpresa() => hc[15] ?? hd(15, 0, 0);
        public static string ColunaModelo() => hc[16] ?? hd(16, 0, 0);
        public static string ColunaAssunto() => hc[17] ?? hd(17, 0, 0);
        public static string ColunaTipo() => hc[18] ?? hd(18, 0, 0);
        public static string ColunaTentativas() => hc[19] ?? hd(19, 0, 0);
        public static string ErroLeituraMensagem() => hc[20] ?? hd(20, 0, 0);
        public static string ErroListagemMensagens() => hc[21] ?? hd(21, 0, 0);
        public static string RepositorioCertificados() => hc[22] ?? hd(22, 0, 0);
        public static string ErroBuscaCertificado() => hc[23] ?? hd(23, 0, 0);
        public static string ErroGravacaoArquivo() => hc[24] ?? hd(24, 0, 0);
        public static string TabelaPendentes() => hc[25] ?? hd(25, 0, 0);
        public static string ErroVerificacaoPendentes() => hc[26] ?? hd(26, 0, 0);
        public static string ErroCriacaoPasta() => hc[27] ?? hd(27, 0, 0);
        public static string ErroExclusaoPasta() => hc[28] ?? hd(28, 0, 0);
        public static string ErroInicioProcessamento() => hc[29] ?? hd(29, 0, 0);
        public static string ErroFimProcessamento() => hc[30] ?? hd(30, 0, 0);
        public static string TabelaProximoId() => hc[31] ?? hd(31, 0, 0);
        public static string ColunaProximoId() => hc[32] ?? hd(32, 0, 0);
        public static string ErroProximoId() => hc[33] ?? hd(33, 0, 0);
        public static string ConsultaServidor() => hc[34] ?? hd(34, 0, 0);
        public static string TabelaServidor() => hc[35] ?? hd(35, 0, 0);
        public static string ColunaNomeServidor() => hc[36] ?? hd(36, 0, 0);
        public static string ColunaIdentificador() => hc[37] ?? hd(37, 0, 0);
        public static string ErroConsultaServidor() => hc[38] ?? hd(38, 0, 0);
        public static string TabelaTipoEnvio() => hc[39] ?? hd(39, 0, 0);
        public static string ColunaTipoEnvioId() => hc[40] ?? hd(40, 0, 0);
        public static string ColunaTipoEnvioModelo() => hc[41] ?? hd(41, 0, 0);
        public static string ColunaEnviaEmail() => hc[42] ?? hd(42, 0, 0);
        public static string ColunaEnviaSms() => hc[43] ?? hd(43, 0, 0);
        public static string ColunaEnviaCliente() => hc[44] ?? hd(44, 0, 0);
        public static string ColunaEnviaContador() => hc[45] ?? hd(45, 0, 0);
        public static string ColunaEnviaResponsavel() => hc[46] ?? hd(46, 0, 0);
        public static string ColunaPrioridade() => hc[47] ?? hd(47, 0, 0);
        public static string ErroTipoEnvio() => hc[48] ?? hd(48, 0, 0);
        public static string TabelaCertificado() => hc[49] ?? hd(49, 0, 0);
        public static string ColunaCertificadoId() => hc[50] ?? hd(50, 0, 0);
        public static string ColunaTipoOrigem() => hc[51] ?? hd(51, 0, 0);
        public static string ColunaNomeCertificado() => hc[52] ?? hd(52, 0, 0);
        public static string ColunaSenha() => hc[53] ?? hd(53, 0, 0);
        public static string MensagemSemSenha() => hc[54] ?? hd(54, 0, 0);
        public static string ExtensaoCertificado() => hc[55] ?? hd(55, 0, 0);
        public static string ColunaArquivo() => hc[56] ?? hd(56, 0, 0);
        public static string SinalNaoBase64Um() => hc[57] ?? hd(57, 0, 0);
        public static string SinalNaoBase64Dois() => hc[58] ?? hd(58, 0, 0);
        public static string SinalNaoBase64Tres() => hc[59] ?? hd(59, 0, 0);
        public static string SinalNaoBase64Quatro() => hc[60] ?? hd(60, 0, 0);
        public static string ColunaNomeRepositorio() => hc[61] ?? hd(61, 0, 0);
        public static string ErroObterCertificado() => hc[62] ?? hd(62, 0, 0);
        public static string AplicacaoConexao() => hc[63] ?? hd(63, 0, 0);
        public static string ParametroData() => hc[64] ?? hd(64, 0, 0);
        public static string ParametroModelo() => hc[65] ?? hd(65, 0, 0);
        public static string ParametroErp() => hc[66] ?? hd(66, 0, 0);
        public static string ParametroSolucao() => hc[67] ?? hd(67, 0, 0);
        public static string ParametroMensagem() => hc[68] ?? hd(68, 0, 0);
        public static string TextoSubstituido() => hc[69] ?? hd(69, 0, 0);
        public static string TextoSubstituto() => hc[70] ?? hd(70, 0, 0);
        public static string ParametroInstancia() => hc[71] ?? hd(71, 0, 0);
        public static string SeparadorMemoria() => hc[72] ?? hd(72, 0, 0);
        public static string RotuloMemoriaPrivada() => hc[73] ?? hd(73, 0, 0);
        public static string RotuloMemoriaTrabalho() => hc[74] ?? hd(74, 0, 0);
        public static string UnidadeKb() => hc[75] ?? hd(75, 0, 0);
        public static string FormatoMemoria() => hc[76] ?? hd(76, 0, 0);
        public static string MarcadorSql() => hc[77] ?? hd(77, 0, 0);
        public static string TerminadorAlternativo() => hc[78] ?? hd(78, 0, 0);
        public static string TerminadorFinal() => hc[79] ?? hd(79, 0, 0);
        public static string MarcadorSucesso() => hc[80] ?? hd(80, 0, 0);
        public static string RespostaSucesso() => hc[81] ?? hd(81, 0, 0);
        public static string MarcadorErroInterno() => hc[82] ?? hd(82, 0, 0);
        public static string RespostaErroInterno() => hc[83] ?? hd(83, 0, 0);
        public static string InsertInicio() => hc[84] ?? hd(84, 0, 0);
        public static string InsertColunaErp() => hc[85] ?? hd(85, 0, 0);
        public static string InsertColunaSolucao() => hc[86] ?? hd(86, 0, 0);
        public static string InsertColunasFim() => hc[87] ?? hd(87, 0, 0);
        public static string InsertValores() => hc[88] ?? hd(88, 0, 0);
        public static string InsertParametro() => hc[89] ?? hd(89, 0, 0);
        public static string InsertFim() => hc[90] ?? hd(90, 0, 0);
        public static string FormatoData() => hc[91] ?? hd(91, 0, 0);
        public static string RotuloErp() => hc[92] ?? hd(92, 0, 0);
        public static string FechaRotulo() => hc[93] ?? hd(93, 0, 0);
        public static string RotuloSolucao() => hc[94] ?? hd(94, 0, 0);
        public static string MensagemOcultaA() => hc[95] ?? hd(95, 0, 0);
        public static string MensagemOcultaB() => hc[96] ?? hd(96, 0, 0);
        public static string MarcadorQuebra() => hc[97] ?? hd(97, 0, 0);
        public static string TextoInicialTela() => hc[98] ?? hd(98, 0, 0);
        public static string SqlExistemPendentes() => hv(100);
        public static string SqlMensagensPendentes() => hv(101);
        public static string SqlTipoEnvio() => hv(106);
        public static string SqlCertificadoPrincipal() => hv(107);
        public static string SqlCertificadoSecundario() => hv(108);
        public static string SqlCertificadoAlternativo() => hv(109);
        public static string SqlModelo() => hv(110);
        public static string SqlDestinatarios() => hv(111);
        public static string SqlServidorEmail() => hv(112);
        public static string SqlAtualizacaoMensagem() => hv(113);
        public static string MensagemNaoEnviada() => hv(114);
        public static string TabelaDestinatarios() => hv(115);
        public static string ColunaTipoDestinatario() => hv(116);
        public static string TipoDestinatarioCliente() => hv(117);
        public static string TipoDestinatarioContador() => hv(118);
        public static string TipoDestinatarioResponsavel() => hv(119);
        public static string TabelaModelo() => hv(120);
        public static string ColunaTextoModelo() => hv(121);
        public static string ColunaEmail() => hv(122);
        public static string MensagemSemDestinatario() => hv(123);
        public static string EmailEnviado() => hv(124);
        public static string ErroEnvioEmail() => hv(125);
        public static string TabelaServidorEmail() => hv(126);
        public static string ColunaRemetente() => hv(127);
        public static string ColunaServidorSmtp() => hv(128);
        public static string ColunaPortaSmtp() => hv(129);
        public static string ColunaSslSmtp() => hv(130);
        public static string ColunaUsuarioSmtp() => hv(131);
        public static string ColunaSenhaSmtp() => hv(132);
        public static string ColunaTelefone() => hv(133);
        public static string EnderecoGatewaySms() => hv(134);
        public static string TipoConteudoSms() => hv(135);
        public static string CorpoSms() => hv(136);
        public static string SmsEnviado() => hv(137);
        public static string ErroEnvioSms() => hv(138);
        public static string ParametroEnviada() => hv(139);
        public static string ErroAtualizacaoMensagem() => hv(140);

        private static readonly string[] hc = new string[141];

        private static string hd(int index, int start, int length)
        {
            if (typeof(Idiomas).Assembly.GetManifestResourceStream("Recursos.Idiomas") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos Recursos.Idiomas: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos Recursos.Idiomas: a codificação do recurso não é conhecida.");
        }

        private static string hv(int index)
        {
            throw new System.NotSupportedException("Recursos.Idiomas: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
        }
    }
}
