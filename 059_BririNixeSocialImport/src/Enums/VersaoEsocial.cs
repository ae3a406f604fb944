namespace BririNix.eSocial.Import.Enums
{
    /// <summary>
    /// UNQUALIFIED is 0. Values rise in declaration order, so comparing two versions with &lt; or
    /// &gt; follows list order. Each new version must therefore go in its chronological place.
    /// </summary>
    internal enum VersaoEsocial
    {
        UNQUALIFIED,
        V02_03_00,
        V02_04_00,
        V02_04_01,
        V02_04_02_BETA,
        V02_04_02,
        V02_05_00,
        V_S_01_00_00,
        V_S_01_01_00,
        V_S_01_02_00,
        V_S_01_03_00
    }
}
