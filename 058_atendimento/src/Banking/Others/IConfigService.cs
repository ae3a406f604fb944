/*
 * Contract holding a configuration string and an Apply call that takes any object.
 */
namespace atendimento.Banking.Others
{
    public interface IConfigService
    {
        string Configuration { get; set; }
        void Apply(object configuration);
    }
}
