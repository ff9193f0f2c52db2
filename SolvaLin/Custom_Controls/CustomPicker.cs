/*
 * Three Xamarin.Forms control types that subclass Picker and Button without changing any of their
 * behaviour.
 */
using Xamarin.Forms;

namespace SolvaLin.Custom_Controls
{
    public class CustomPicker : Picker
    {
    }

    public class BorderlessPicker : Picker
    {
    }

    public class FlatButton : Button
    {
    }
}
