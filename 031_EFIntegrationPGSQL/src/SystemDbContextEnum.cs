/*
 * Chooses which context ConnectDatabase tests, and only CHATBOT has a test.
 */
namespace EFIntegration.PGSQL
{
    public enum SystemDbContextEnum
    {
        GERAL,
        CHATBOT
    }
}
