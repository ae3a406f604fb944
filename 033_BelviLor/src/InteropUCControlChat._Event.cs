/*
 * Declares the dispatch-only COM event interface through which the control notifies its host,
 * which binds each event by DispId.
 */
using System;
using System.Runtime.InteropServices;

namespace BelviLor
{
    /// <summary>
    /// Changing the Guid or any DispId breaks hosts already bound to them.
    /// </summary>
    [ComVisible(true)]
    [Guid("6be96d9b-bc73-4906-a404-3fcf32bb97c3")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface __InteropUCControlChat
    {
        [DispId(1)]
        void OnTransferirDados(string asConteudo);
        
        [DispId(2)]
        void OnCopyMessage(string asConteudo);

        [DispId(3)]
        void OnChatLoadError(string errorMessage);

        [DispId(4)]
        void OnValidateContent(string content);

        [DispId(5)]
        void OnApply();

        [DispId(6)]
        void OnEscape();
    }
}
