/*
 * Reads a value through RegistroSistema.LerValor and returns it only if it is a positive integer;
 * anything else yields the given default.
 */
using System;
using System.Drawing.Imaging;

using System.Net.Mail;
using System.Windows.Forms;

namespace 꺢
{
    class ValorRegistro {

        /// <summary>
        /// Returns padrao for an empty value, unparsable text, zero, a negative number or a logged
        /// read error; for example, "15" gives 15, while "0" or "abc" gives padrao.
        /// </summary>
        public static int LerInteiroPositivo(int padrao, string secao, string chave, int indice = 1) {

            try {

                string valor = ServicoBackupNuvem.RegistroSistema.LerValor(secao, chave, indice);

                int numero;

                if (!String.IsNullOrEmpty(valor)) {

                    if (int.TryParse(valor, out numero)) {

                        if (numero > 0)
                            return numero;
                    
                    }

                }

            } catch (Exception ex) {

                BackupNuvem.ControleLog.inserirLogTXT(a.m.껙꺣(), ex);
            }

            return padrao;
        
        }

    }


}
