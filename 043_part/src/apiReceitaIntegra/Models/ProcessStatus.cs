namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// The status of the process an API service works for, as the user sees it: the title and text
    /// of the last error (the LGPD services set them on invalid credentials). Written from its
    /// callers.
    /// </summary>
    public class ProcessStatus
    {
        private string errorTitle;
        private string errorMessage;

        public string ErrorTitle()
        {
            return this.errorTitle;
        }

        public void SetErrorTitle(string value)
        {
            this.errorTitle = value;
        }

        public string ErrorMessage()
        {
            return this.errorMessage;
        }

        public void SetErrorMessage(string value)
        {
            this.errorMessage = value;
        }
    }
}
