using System.Collections.Generic;

namespace atendimento.Models
{
    /// <summary>The accountant of a company of the BrClient load (identity, CRC, activities, address and contacts).</summary>
    public class ContadorModel
    {
        public string Nome { get; set; }
        public string Cpf { get; set; }
        public string Crc { get; set; }
        public string UfCrc { get; set; }
        public string DataRegistroCrc { get; set; }
        public List<string> Atividades { get; set; }
        public string Email { get; set; }
        public string Cnpj { get; set; }
        public string Categoria { get; set; }
        public string Cep { get; set; }
        public string Logradouro { get; set; }
        public string Numero { get; set; }
        public string Complemento { get; set; }
        public string Bairro { get; set; }
        public string Municipio { get; set; }
        public string Uf { get; set; }
        public string Pais { get; set; }
        public string Telefone { get; set; }
        public string Celular { get; set; }
        public string Fax { get; set; }
        public string Contato { get; set; }
        public string Site { get; set; }
    }
}
