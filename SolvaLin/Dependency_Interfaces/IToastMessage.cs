/*
 * Platform contract for showing a short toast text at a chosen ToastPlacement.
 */
using SolvaLin.GlobalEnums;

namespace SolvaLin.Dependency_Interfaces
{
    public interface IToastMessage
    {
        void ShowToast(string text, ToastPlacement placement);
    }
}
