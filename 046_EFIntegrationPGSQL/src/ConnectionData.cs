namespace EFIntegration.PGSQL
{
    //18/10/2018
    /// <summary>
    /// Classe para armazenar é recuperar os dados da conexão ao banco de dados
    /// </summary>
    public static class ConnectionData
    {
        //16/06/2021
        public static string Username { get; set; }

        //16/06/2021
        public static string Password { get; set; }

        //16/06/2021
        public static string Host { get; set; }

        //16/06/2021
        public static string Database { get; set; }

        //16/06/2021
        public static int Port { get; set; }
    }
}
