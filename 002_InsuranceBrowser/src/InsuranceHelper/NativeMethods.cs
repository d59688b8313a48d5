/*
 * Declares the COM interface that page script calls into. It is COM-visible and dual, so script
 * can call its methods by name at run time.
 */
using System.Runtime.InteropServices;

namespace InsuranceHelper
{
    public static class NativeMethods
    {
        /// <summary>
        /// What page script reaches as window.myExtension (the IE toolbar implements it).
        /// </summary>
        [ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("0aec2ed7-2124-437b-b643-935478d6e317")]
        public interface IExtension
        {
            /// <summary>
            /// Script passes arguments by position, so parameter order and the Guid must stay as
            /// they are for callers bound to this interface.
            /// </summary>
            void Submit(string tbdNo, string bdNo, string insType);

            void Submit2(string tbdNo, string bdNo, string insType, string applyMan, string carNo);

            void Submit3(string tbdNo, string bdNo, string insType, string applyMan, string carNo, string date);

            void Submit4(string tbdNo, string bdNo, string insType, string other);

            void StartOtherWebbrowser();

            void SubmitHasData(string data);

            void SavePrice(string json);
        }
    }
}
