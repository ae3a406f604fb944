using System;
using Newtonsoft.Json;

namespace Renrator.Escrita.Tax.Planning
{
    public class ValoresARecolher
    {
        public DateTime Periodo { get; set; } // Competência do DAS
        public ValoresReparticao ValoresReparticao { get; set; } // Valores de repartição
        public decimal ValorSimplesNacionalARecolher { get; set; } // Total da Soma dos Valores dos tributos de repartição
        public decimal ValorReceitaTributada { get; set; } // Valor da receita que será utilizada como base de cálculo do DAS
        public decimal Aliquota { get; set; } // Alíquota desse período.

        public ValoresARecolher()
        {
            // The period starts at a fixed first day of a year; it must be set for each period
            // added.
            Periodo = new DateTime(2024, 1, 1);
            ValoresReparticao = new ValoresReparticao();
            ValorSimplesNacionalARecolher = 0.0m;
            ValorReceitaTributada = 0.0m;
            Aliquota = 0.0m;
        }

        // Método para serializar o objeto em JSON
        public string ToJson()
        {
            // Serializes the nested ValoresReparticao too; decimals keep their scale in the JSON.
            return JsonConvert.SerializeObject(this);
        }
    }
}
