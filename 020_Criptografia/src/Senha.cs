using System;
using System.Text;

namespace Criptografia
{
    public class Senha
    {
        private int[] Key = { 1, 2, 3, 4, 5, 6, 7, 8, 9 }; // placeholder
        private int[] KeyProxy = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }; // placeholder

        private String defineKeyDeCriptografia(int[] key)
        {
            int ii_I = 0, ii_J = key.Length;
            int ii_Soma = 0;
            string ls_Retorno = "";

            foreach (var v in key)
            {
                ii_Soma = v;
                while (ii_Soma > 255)
                {
                    ii_Soma -= 255;
                }
                ls_Retorno += Convert.ToChar(ii_Soma).ToString();
            }

            return ls_Retorno;
        }

        private String defineKeyDeCriptografiaProxy(int[] key)
        {
            int ii_I = 0, ii_J = key.Length;
            int ii_Soma = 0;
            string ls_Retorno = "";

            foreach (var v in key)
            {
                ii_I++;
                ii_Soma = v + v + ii_I;
                while (ii_Soma > 255)
                {
                    ii_Soma -= 255;
                }
                ls_Retorno += Convert.ToChar(ii_Soma).ToString();
            }

            return ls_Retorno;

        }

        private byte[] RealizaProcessoCriptografia(byte[] as_senha, byte[] as_key,  bool ab_cript)
        {
            int ii_i = 0, ii_j = 0;
            int ii_asc_senha_temp = 0;

            while (ii_i < as_senha.Length)
            {
                if (ii_j > as_key.Length - 1)
                {
                    ii_j = 0;
                }

                if (ab_cript)
                {
                    ii_asc_senha_temp = as_senha[ii_i] + as_key[ii_j];
                    if (ii_asc_senha_temp > 255)
                    {
                        ii_asc_senha_temp -= 255;
                    }
                }
                else
                {
                    ii_asc_senha_temp = as_senha[ii_i] - as_key[ii_j];
                    if (ii_asc_senha_temp < 1)
                    {
                        ii_asc_senha_temp += 255;
                    }
                }

                as_senha[ii_i] = byte.Parse(ii_asc_senha_temp.ToString());

                ii_j++;
                ii_i++;
            }
            
            return as_senha;
        }

        private string RealizaProcessoCriptografiaProxy(string as_senha, string as_key, bool ab_cript)
        {
            int ii_i = 0, ii_j = 0;
            int ii_asc_senha_temp = 0;
            String ls_retorno = "";

            while (ii_i < as_senha.Length)
            {
                if (ii_j > as_key.Length - 1)
                {
                    ii_j = 0;
                }

                if (ab_cript)
                {
                    ii_asc_senha_temp = as_senha[ii_i] + as_key[ii_j];
                    if (ii_asc_senha_temp > 255)
                    {
                        ii_asc_senha_temp -= 255;
                    }
                }
                else
                {
                    ii_asc_senha_temp = as_senha[ii_i] - as_key[ii_j];
                    if (ii_asc_senha_temp < 1)
                    {
                        ii_asc_senha_temp += 255;
                    }
                }
                ls_retorno += ((char)ii_asc_senha_temp).ToString();
                ii_j++;
                ii_i++;
            }
            
            return ls_retorno;
        }

        public String Criptografa(String as_senha)
        {
            String ls_retorno = "";
            String ls_senha = "", ls_criptografa = "";

            ls_senha = as_senha;
            ls_criptografa = this.defineKeyDeCriptografia(Key);
            
            ls_retorno = System.Text.Encoding.GetEncoding(1252).GetString(RealizaProcessoCriptografia(System.Text.Encoding.GetEncoding(1252).GetBytes(ls_senha), System.Text.Encoding.GetEncoding(1252).GetBytes(ls_criptografa), true));
            
            return ls_retorno;
        }

        public String Descriptografa(String as_senha)
        {
            String ls_retorno = "";
            String ls_senha = "", ls_criptografa = "";

            ls_senha = as_senha;
            ls_criptografa = this.defineKeyDeCriptografia(Key);
       
            ls_retorno = System.Text.Encoding.GetEncoding(1252).GetString(RealizaProcessoCriptografia(System.Text.Encoding.GetEncoding(1252).GetBytes(ls_senha), System.Text.Encoding.GetEncoding(1252).GetBytes(ls_criptografa), false));
            
            return ls_retorno;
        }

        public String DescriptografaProxy(String as_senha)
        {
            String ls_descriptografa = this.defineKeyDeCriptografiaProxy(KeyProxy);
            String ls_senha = as_senha;
            String ls_retorno = "";

            var bytes = Convert.FromBase64String(ls_senha);
            var varString = System.Text.Encoding.GetEncoding("utf-16").GetString(bytes);

            ls_retorno = RealizaProcessoCriptografiaProxy(varString, ls_descriptografa, false);
            return ls_retorno;
        }

    }
}
