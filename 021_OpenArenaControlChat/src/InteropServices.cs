/*
 * Declares two COM-visible interfaces with fixed GUIDs and dispatch IDs for COM clients: one
 * dispatch-only with two callbacks, one with a three-string initialize method.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenArenaControlChat
{

    [Guid("6be96d9b-bc73-4906-a404-3fcf32bb97c9"), 
        InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComVisible(true)]
    public interface __InteropUCControlChat
    {

        [DispId(1)]
        void OnTransferirSql(string asConteudo);

        [DispId(2)]
        void OnInitializeConection();
    }

    /// <summary>
    /// Without an InterfaceType attribute, COM exposes this interface as dual by default.
    /// </summary>
    [Guid("6d95867b-8be4-437a-9cb4-9788a84a613c"), ComVisible(true)]
    public interface _InteropUCControlChat
    {
        [DispId(1)]
        void InitializeConetion(string asClientId, string asClientSecret, string asWorkFlowId);
    }
}
