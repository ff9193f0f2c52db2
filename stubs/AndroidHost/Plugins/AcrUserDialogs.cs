// Stand-in for the Acr.UserDialogs plugin: keeps the function that gives the activity dialogs show on.
using System;
using Android.App;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        public static Func<Activity> TopActivity { get; private set; }

        public static void Init(Func<Activity> topActivityFunc) => TopActivity = topActivityFunc;
    }
}
