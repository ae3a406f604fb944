using atendimento;

namespace TorreTro.BusinessRules
{
    /// <summary>
    /// Notifies the office of the robotics API's state: a value written to a column of the
    /// concurrency table (058 ControleConcorrencia, as the window's login does with column 4),
    /// over the API's connection.
    /// </summary>
    public class NotificationBusinessRule
    {
        private readonly bool throwException;

        public NotificationBusinessRule(bool throwException)
        {
            this.throwException = throwException;
        }

        public void ValidateData(int column, string value, string machineName)
        {
            try
            {
                new ControleConcorrencia(TorreTro.Commons.ApiConnection.Conexao).atualizaTabelaConcorrencia(column, value, machineName);
            }
            catch
            {
                if (this.throwException)
                {
                    throw;
                }
            }
        }
    }
}
