namespace SolvaLin.Droid
{
    public partial class Resource
    {
        public partial class Style
        {
            // aapt resource value: 0x7F060000
            public const int MainTheme = 2131099648;

            // aapt resource value: 0x7F060001
            public const int theme_splash_screen = 2131099649;

            static Style()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Style()
            {
            }
        }
    }
}
