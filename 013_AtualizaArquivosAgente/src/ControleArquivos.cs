/*
 * Copies the downloaded agent files over the installed ones. Files at the top of the download
 * folder go to the base directory, and files in the download's Servico subfolder go to the base
 * directory's Servico folder. Existing files are overwritten, and no other subfolders are copied.
 */
using System;
using System.IO;

namespace AtualizaArquivosAgente
{
    class ControleArquivos
    {
        public string isCaminhoArquivosBaixados = "";
        public string isCaminhoAgente = "";
        public string isCaminhoServico = "";

        //Construtor
        public ControleArquivos(string as_caminho_arquivos_baixados)
        {
            isCaminhoArquivosBaixados = as_caminho_arquivos_baixados;
            isCaminhoAgente = AppDomain.CurrentDomain.BaseDirectory;                          // Pasta do Agente
            isCaminhoServico = AppDomain.CurrentDomain.BaseDirectory + @"\Servico";  //Pasta do Serviço
        }


        //Copia arquivos dos novos aplicativo do agente
        public bool copiarArquivosAgente()
        {
            bool retorno = false;
            try
            {
                //Copia arquivos do Agente
                foreach (string nf in Directory.GetFiles(isCaminhoArquivosBaixados))
                {
                    File.Copy(nf, Path.Combine(isCaminhoAgente, Path.GetFileName(nf)), true);
                }
                //Copia arquivos do Serviço
                foreach (string nf in Directory.GetFiles(isCaminhoArquivosBaixados + @"\Servico"))
               {
                    File.Copy(nf, Path.Combine(isCaminhoServico, Path.GetFileName(nf)), true);
                }
                retorno = true;

            }
            catch (Exception ex)
            {
                Console.Write("Erro ao copiar arquivos do agente de comunicação "+ex.Message);
                retorno = false;
            }
            return retorno; 
        }
        public bool deletaArquivosBaixadosAgente()
        {
            return true;
        }
    }
}
