using TorreTro.Commons;

namespace TorreTro.BusinessRules
{
    /// <summary>
    /// Base of the robotics API's rules: the configuration they work under and the request text
    /// each builds (UrlRequest), which starts with the information of the routine's data transfer.
    /// </summary>
    public abstract class GeneralBusinessRule
    {
        public GeneralConfig GeneralConfig { get; set; }

        public abstract string UrlRequest();

        /// <summary>The information the routine's requests start with (its configured text).</summary>
        protected string BuildDataTransferApiGetInformation()
        {
            return this.GeneralConfig.Instance().ApiGetInformation;
        }
    }
}
