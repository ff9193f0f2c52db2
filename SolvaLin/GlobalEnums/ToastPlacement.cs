/*
 * Screen positions where IToastMessage.ShowToast can place its text.
 */
namespace SolvaLin.GlobalEnums
{
    public enum ToastPlacement
    {
        Top,
        Center,
        Bottom,
    }
}
