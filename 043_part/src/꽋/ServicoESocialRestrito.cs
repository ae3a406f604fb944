/*
 * Sets the restricted eSocial group's parameters: execution group, transfer table, two text
 * settings, the number 1 and a file path. In data-center mode the path is built under the temp
 * folder with a new GUID, so each run gets a separate path. Otherwise the path sits under the
 * current directory.
 */
using atendimento.Enums;

namespace 꽋
{
    internal class ServicoESocialRestrito : 꽇.ESocialThreadServico
    {
        #region Métodos (methods)

        protected override void DefinirParametrosESocial(꽀.LogGrupo parametro)
        {
            base.ParametrosESocial.꽀(ExecutionGroup.RestrictedESocial);
            base.ParametrosESocial.꽀(TransferTables.ESocialRestrito);

            base.ParametrosESocial.꽫(a.gv.꾕꽷());
            base.ParametrosESocial.꽀(a.gv.꾕꽇());

            base.ParametrosESocial.꽀(1);

            if (global::꽀.EventLogServico.DataCenter)
                base.ParametrosESocial.꼻(System.IO.Path.GetTempPath() + a.gv.꾕꽋() + System.Guid.NewGuid().ToString() + a.gv.꽷꾅());
            else
                base.ParametrosESocial.꼻(System.Environment.CurrentDirectory + a.gv.꾕꽋());
        }

        #endregion Métodos (methods)
    }
}
