using 꼻;
using 꽷;

namespace 꽇
{
    public class BaseConfigurations : 꽷꾄
    {
        /// <summary>
        /// Fills the four configuration slots of the base type when it is created.
        /// </summary>
        public BaseConfigurations()
        {
            this.꼨꽑 = new 꽷꾁();
            this.꼨꽂 = new 꽷꼭();
            this.꼨꽛 = new 꽷꼸();
            this.꼨꾄 = new LeitorRespostaApi();
        }
    }
}
