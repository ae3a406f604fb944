/*
 * Declares two native entry points that open and close a pipe connection, passing the pipe path,
 * key, IV and timeout to native code.
 */
using System.Runtime.InteropServices;

namespace TelaHost.Pipe
{
    public static class PipeNativo
    {
        /// <summary>
        /// No CharSet is given, so the strings are marshaled as ANSI by default, and the native int
        /// result comes back unchanged.
        /// </summary>
        [DllImport("GarroVio05.dll", EntryPoint = "conectar")]
        public static extern int Conectar(
            string caminhoPipe, // caminhoPipe
            string chave, // chave
            string iv, // IV
            int timeout); // timeout

        [DllImport("GarroVio05.dll", EntryPoint = "desconectar")]
        public static extern int Desconectar();
    }
}
