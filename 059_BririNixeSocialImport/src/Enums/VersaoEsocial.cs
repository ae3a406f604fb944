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
        V_S_01_03_00,
        // Older spellings still named by the S-2306 and S-1005 readers. The namespace parse never
        // yields them (it matches the names above first); they are appended, not aliased, so the
        // values and names above, which GetVersionEvent returns, stay as they were.
        V2_4_02, V2_4_03, V2_5_00, V2_5_01, V2_5_02, V2_6_2, V2_6_5, V3_0_9, V3_1_1,
        v2_4_2, v2_5, v02_04_00, v02_05_00
    }
}
