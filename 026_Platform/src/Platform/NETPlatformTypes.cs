/*
 * Named values of the registry Release number that NETPlatform reads and casts to this type, so an
 * unlisted number becomes an unnamed value. Values rise with each release, which lets
 * versaoNETPermiteTLS1_2 compare them by size; 0 means no release was found.
 */
using System;

namespace Platform
{
    /// <summary>
    /// Enum da Lista  de Versões Instaladas do .NET
    /// </summary>
    public enum NETPlatformTypes
    {
        NETFrameWORKNaoInstalado = 0,
        NETFrameWORK45 = 378389,
        NETFrameWORK451_Windows81 = 378675,
        NETFrameWORK451 = 378758,
        NETFrameWORK452 = 379893,
        NETFrameWORK46_Windows10 = 393295,
        NETFrameWORK46 = 393297,
        NETFrameWORK461_Windows10 = 394254,
        NETFrameWORK461 = 394271,
        NETFrameWORK462_Windows10 = 394802,
        NETFrameWORK462 = 394806,
        NETFrameWORK47_Windows10 = 460798,
        NETFrameWORK47 = 460805,
        NETFrameWORK471_Windows10 = 461308,
        NETFrameWORK471 = 461310,
        NETFrameWORK472_Windows10 = 461808,
        NETFrameWORK472 = 461814
    }
}
