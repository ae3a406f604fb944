using System.Collections.Generic;

namespace TorreTro
{
    /// <summary>
    /// A record as JSON: its columns and their values (the records FormatadorJson reads conditions
    /// and keys from and GravadorDetalhesMensagem writes per row). Each column is a
    /// TransbordoUniversal.ColunaValor.
    /// </summary>
    public class RegistroJson
    {
        public IList<TransbordoUniversal.ColunaValor> Colunas { get; set; }
    }
}
