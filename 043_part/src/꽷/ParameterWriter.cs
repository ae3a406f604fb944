/*
 * Saves a parameter pair to the database by running one ODBC command with two named arguments
 * taken from the given parameters object. Success is reported as a boolean instead of an
 * exception.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using gv = a.gv;

namespace 꽷
{
    public class ParameterWriter
    {
        private MultiConexaoSybase _connection;
        private 꽀.LogGrupo _messageLog;

        private 꽀.LogGrupo MessageLog
        {
            get
            {
                return this._messageLog;
            }
            set
            {
                this._messageLog = value;
            }
        }

        public ParameterWriter(MultiConexaoSybase conexao)
        {
            this._connection = conexao;
        }

        /// <summary>
        /// Returns true once ExecuteCommand completes. Any exception, including a null parametros,
        /// yields false.
        /// </summary>
        public bool Save(꾈.ParValoresParametro parametros)
        {
            try
            {
                ODBCManager odbcManager = new ODBCManager()
                {
                    CommandModel = gv.꼩꼙()
                };
                odbcManager.AddArgumentsValue(gv.꼩꽡(), (object)parametros.꽫());
                odbcManager.AddArgumentsValue(gv.꼩꽽(), (object)parametros.꼻());
                ((ConexaoDBODBC)this._connection).ExecuteCommand(odbcManager, false);
                return true;
            }
            catch (Exception ex)
            {
                // The null-conditional call means the failure is logged only when MessageLog has
                // been set.
                this.MessageLog?.GravarLog(gv.꼩꽘() + ex.Message, 1L, 0L, atendimento.Enums.SolutionCodes.None);
                return false;
            }
        }
    }
}
