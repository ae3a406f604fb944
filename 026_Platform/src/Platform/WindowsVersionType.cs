/*
 * Windows releases listed oldest to newest after WindowsInvalido, which is 0. Windows compares
 * these values by order, so any new member must go in its release position.
 */
namespace Platform
{
    /// <summary>
    /// Tipo de Windows Instalado
    /// </summary>
    public enum WindowsVersionType
    {
        WindowsInvalido,
        Windows95,
        Windows98,
        WindowsME,
        WindowsNT4,
        Windows2000,
        WindowsXP,
        Windows2003,
        WindowsVista_2008,
        Windows7_2008R2,
        Windows8,
        Windows8_1,
        Windows10
    }
}
