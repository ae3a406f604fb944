/*
 * Sets the official eSocial group's parameters: execution group, transfer table, two text
 * settings, the number 2 and a file path. In data-center mode the path is built under the temp
 * folder with a new GUID, so each run gets a separate path. Otherwise the path sits under the
 * current directory.
 */
using atendimento.Enums;

namespace 꽋
{
    internal class ServicoESocialOficial : 꽇.ESocialThreadServico
    {
        #region Métodos (methods)

        protected override void DefinirParametrosESocial(꽀.LogGrupo parametro)
        {
            base.ParametrosESocial.꽀(ExecutionGroup.OfficialESocial);
            base.ParametrosESocial.꽀(TransferTables.ESocialOficial);

            base.ParametrosESocial.꽫(a.gv.꾕꼨());
            base.ParametrosESocial.꽀(a.gv.꾕꽒());

            base.ParametrosESocial.꽀(2);

            if (global::꽀.EventLogServico.DataCenter)
                base.ParametrosESocial.꼻(System.IO.Path.GetTempPath() + a.gv.꾕꾈() + System.Guid.NewGuid().ToString() + a.gv.꽷꾅());
            else
                base.ParametrosESocial.꼻(System.Environment.CurrentDirectory + a.gv.꾕꾈());
        }

        #endregion Métodos (methods)
    }
}
