// Stand-in for the Poz1.NFCForms plugin: takes the tag intents the activity hands it and raises NewTag.
using System;
using Android.Content;

namespace Poz1.NFCForms.Abstract
{
    public interface INfcForms
    {
        event EventHandler<Intent> NewTag;
    }
}

namespace Poz1.NFCForms.Droid
{
    public class NfcForms : Abstract.INfcForms
    {
        public event EventHandler<Intent> NewTag;

        public void OnNewIntent(object sender, Intent e) => NewTag?.Invoke(sender, e);
    }
}
