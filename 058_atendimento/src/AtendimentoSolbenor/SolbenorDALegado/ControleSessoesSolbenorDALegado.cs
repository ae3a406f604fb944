/*
 * Supplies the USUARIO_SOLBENOR, SENHA_SOLBENOR and LOGIN_SOLBENOR_MODULOS_VALIDO column names,
 * the listaUsuariosDALegado list and the legacy user select. With these, the inherited
 * ControleSessoesOnvio logic loads and caches the legacy users instead of its own.
 */
using System.Collections.Generic;
using atendimento.Solbenor.Comunicacao.Session;
using atendimento.AtendimentoOnvio;

namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public class ControleSessoesSolbenorDALegado : ControleSessoesOnvio
    {
        protected override string getColunaUsuario()
        {
            return "USUARIO_SOLBENOR";
        }

        protected override string getColunaSenha()
        {
            return "SENHA_SOLBENOR";
        }

        protected override string getColunaLoginValido()
        {
            return "LOGIN_SOLBENOR_MODULOS_VALIDO";
        }

        protected override List<SolbenorCredentialsUsuario> getLista()
        {
            return listaUsuariosDALegado;
        }

        protected override string getSelectUsuarios(int aiCodigoUsuario)
        {
            return Selects.getSelectUsuariosDALegado(aiCodigoUsuario);
        }
    }
}
