/*
 * Integer operation codes one to six, where each constant's value equals the number in its name.
 */
namespace 꽒
{
    /// <summary>
    /// Códigos numéricos de operação.
    /// </summary>
    public class CodigosOperacao
    {
        public const int Codigo1 = 1;

        public const int Codigo2 = 2;

        public const int Codigo3 = 3;

        public const int Codigo4 = 4;

        public const int Codigo5 = 5;

        public const int Codigo6 = 6;
    }
}
