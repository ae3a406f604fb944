/*
 * Carries two dates and a count into the repository's batch update and delete methods, which bind
 * DataExecucao and ExcluirAnterioresA as command arguments; each property simply reads and writes
 * its backing field.
 */
using ConexoesDBODBC.Util;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace atendimento.Auditoria.ExcluirAuditorias
{
    public class ExcluirAuditoriaParamNFV
    {
        private DateTime _dataExecucao;
        public DateTime DataExecucao { get { return _dataExecucao; } set { _dataExecucao = value; } }

        private DateTime _excluirAnterioresA;
        public DateTime ExcluirAnterioresA { get { return _excluirAnterioresA; } set { _excluirAnterioresA = value; } }

        private int _quantidade;
        public int Quantidade { get { return _quantidade; } set { _quantidade = value; } }
    }
}
