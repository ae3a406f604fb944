/*
 * Declares two native entry points exported by GarroVio05.dll: conectar takes connection, user,
 * password and Sybase version arguments, desconectar takes none, both return an int.
 */
namespace BackupNuvem.Comum
{
    using System.Windows.Forms;
    using System.Runtime.InteropServices;


    public static class InteracaoGarrovio05
    {
        [DllImport("GarroVio05.dll")]
        public static extern int conectar(string asConexao, string asUsuario, string asSenha, int aiVersaoSybase);

        [DllImport("GarroVio05.dll")]
        public static extern int desconectar();
    }
}
