/*
 * Column name paired with a value of any type.
 */
namespace Parser
{
    public class Clausula
    {
        public string coluna { get; set; }
        public object valor { get; set; }
    }
}
