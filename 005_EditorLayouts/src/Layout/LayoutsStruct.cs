/*
 * Plain data types for a line layout: a Config holds one Identificadores, which says how a
 * record's identifier is taken from a line (by separator index or by column range) and, for each
 * identifier value, lists the fields with their separator number or columns and a description.
 * retornoLayout carries what was read at the cursor. The two constants are the tipoIdentificador
 * values that the reader and the search form branch on.
 */
using System;
using System.Collections.Generic;

namespace EditorLayouts.Layout
{
    public class Config
    {
        public string nome;
        public Identificadores dados;
    }

    public class Identificadores
    {
        public System.Nullable<Int32> numIdentificador;
        public System.Nullable<Int32> colunaInicial;
        public System.Nullable<Int32> colunaFinal;
        public string tipoIdentificador;
        public string tipoSeparador;
        public List<DadosTiposIdentificadores> dadosTiposIdentificadores;
    }

    public class DadosTiposIdentificadores
    {
        public string tipoIdentificador;
        public List<DadosIdentificador> dadosIdentificador;
    }

    public class DadosIdentificador
    {
        public System.Nullable<Int32> numSeparador;
        public System.Nullable<Int32> colunaInicial;
        public System.Nullable<Int32> colunaFinal;
        public string identificadorDescricao;
    }

    public class ConstantesTipoLayouts
    {
        public const string TIPO_SEPARADOR = "separador";
        public const string TIPO_POS = "pos";
    }

    public class retornoLayout
    {
        public string isIdentificador { get; set; }
        public string isDescricao { get; set; }
        public System.Nullable<Int32> iiPosInicial { get; set; }
        public System.Nullable<Int32> iiPosFinal { get; set; }
    }
}
