/*
 * Holds a field name and an optional value, both set only through the constructors because the
 * setters are private. Valor stays null when only the field name is given.
 */
namespace TorreTro.Entities.Faturamento
{
    public class SchemaBanco
    {
        private string msCampo;
        private string msValor;

        public string Campo()
        {
            return this.msCampo;
        }

        private void Campo(string value)
        {
            this.msCampo = value;
        }

        public string Valor()
        {
            return this.msValor;
        }

        private void Valor(string value)
        {
            this.msValor = value;
        }

        public SchemaBanco(string msgCampo)
        {
            this.Campo(msgCampo);
        }

        public SchemaBanco(string msgCampo, string msgValor)
        {
            this.Campo(msgCampo);
            this.Valor(msgValor);
        }
    }
}
