namespace TransbordoUniversal
{
    /// <summary>
    /// Transfere os tipos de dados para que não sobrescrevam a exportação
    /// </summary>
    public class CampoExportacao
    {
        /// <summary>
        /// Layout atual que será transferido.
        /// </summary>
        string layout;
        public string obterLayout()
        {
            return layout;
        }

        /// <summary>
        /// Layout atual que será transferido.
        /// </summary>
        /// <param name="strLayout"></param>
        /// <returns></returns>
        public void exportarLayout(string strLayout)
        {
            this.layout = strLayout;
            return;
        }
        /// <summary>
        /// Campo atual que será Transferido.
        /// </summary>
        string campo;
        public string obterCampo1()
        {
            return campo;
        }

        /// <summary>
        /// Campo atual que será Transferido.
        /// </summary>
        /// <param name="strCampo"></param>
        /// <returns></returns>
        public void exportarCampo1(string strCampo)
        {
            this.campo = strCampo;
            return;
        }

        /// <summary>
        ///  Campo atual que será exportado. Tipo Boleano.
        /// </summary>
        bool campoBit;
        /// <summary>
        /// This returns the flag even though it is named like the setter; only the overload with a
        /// parameter changes it.
        /// </summary>
        public bool exportarCampoBit()
        {
            return campoBit;
        }

        /// <summary>
        ///  Campo atual que será exportado. Tipo Boleano.
        ///  </summary>
        /// <param name="bitExportar"></param>
        /// <returns></returns>
        public void exportarCampoBit(bool bitExportar)
        {
            this.campoBit= bitExportar;
            return;
        }
    }
}
