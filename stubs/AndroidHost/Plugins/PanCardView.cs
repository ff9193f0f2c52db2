// Stand-in for the PanCardView plugin's Android renderer, which the app only keeps from the linker.
namespace PanCardView.Droid
{
    public class CardsViewRenderer
    {
        public static void Preserve()
        {
        }
    }
}
