/*
 * Builds a command line from name/value pairs and starts a separate executable with it. Callers
 * add each Parametro through AdicionarParametro before calling Executar, which reads the list in
 * insertion order. Every fixed piece of text comes from StringTable: the leading arguments, the
 * character that forces quoting, the quote mark, the text placed around each pair, and the
 * executable's file name.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Support;

namespace InterfaceAtualizacaoAutomatica
{
    public class AtualizacaoAutomatica
    {
        public const string Arroba = "@";
        public const string Apostrofo = "'";
        public const string GerarLog = "GerarLog";
        public const string Executavel = "Executavel";
        public const string ArgumentosExecutavel = "ArgumentosExecutavel";
        public const string DiretorioDestino = "DiretorioDestino";
        public const string DiretorioInstalador = "DiretorioInstalador";
        public const string AguardarEncerramento = "AguardarEncerramento";
        public const string NomeProcessoAguardar = "NomeProcessoAguardar";
        public const string NomeServicoAguardar = "NomeServicoAguardar";

        /// <summary>
        /// Joined to the executable name by plain concatenation with no separator inserted, so any
        /// needed separator must already be in one of the two strings.
        /// </summary>
        string diretorioAtualizador;

        public string DiretorioAtualizador
        {
            get { return diretorioAtualizador; }
            set { diretorioAtualizador = value; }
        }

        /// <summary>
        /// Duplicates are kept, and each entry is appended to the command line separately.
        /// </summary>
        List<Parametro> parametros = new List<Parametro>();

        public AtualizacaoAutomatica()
        {
            // Captures the process working directory at construction, which need not be the folder
            // of the running program.
            DiretorioAtualizador = Environment.CurrentDirectory;
        }

        public void AdicionarParametro(Parametro parametro)
        {
            parametros.Add(parametro);
        }

        public void Executar()
        {
            string argumentos = StringTable.ArgumentosIniciais();

            foreach (var parametro in parametros)
            {
                string valor;

                // A null Valor throws here, since string.Contains is called on it.
                if (parametro.Valor.Contains(StringTable.CaractereQueExigeAspas()))
                    valor = StringTable.Aspas() + parametro.Valor + StringTable.Aspas();
                else
                    valor = parametro.Valor;

                // For each pair this appends prefix, name, separator, value and suffix; names are
                // never quoted.
                argumentos += StringTable.PrefixoParametro() + parametro.Nome + StringTable.SeparadorParametro() + valor + StringTable.SufixoParametro();
            }

            var processo = new Process()
            {
                StartInfo =
                {
                    FileName = DiretorioAtualizador + StringTable.NomeExecutavelAtualizador(),
                    Arguments = argumentos,
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden
                }
            };

            // Executar returns once the process starts and doesn't wait for it to exit; a missing
            // file makes Start throw.
            processo.Start();
        }
    }

    public class Parametro
    {
        string nome;
        string valor;

        public string Nome
        {
            get { return nome; }
            set { nome = value; }
        }

        public string Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        /// <summary>
        /// No validation: Valor must be non-null before Executar runs.
        /// </summary>
        public Parametro(string nome, string valor)
        {
            Nome = nome;
            Valor = valor;
        }
    }
}
