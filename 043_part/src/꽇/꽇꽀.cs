using ConexoesDBODBC.Sybase;
using System.Xml;

namespace 꽇
{
    /// <summary>
    /// Writer of one complementary group of a DE-RE return event, written from its caller
    /// (DeREEvento1199.GravarCabecalho): it keeps the connection, log, node and event like the other
    /// handlers on 꼻.DeREEventoRetorno. Which elements it reads and which command stores them is not in
    /// the checkout, so Processar is the base's (it stores nothing and reports success).
    /// </summary>
    public class 꽇꽀 : 꼻.DeREEventoRetorno
    {
        public 꽇꽀(MultiConexaoSybase conexao, 꽀.LogGrupo log, XmlNode node, 꼻.DeREEvento evento) : base(conexao, log, node, evento)
        {
        }
    }
}
