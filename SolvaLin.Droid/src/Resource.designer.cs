#pragma warning disable 1591

namespace SolvaLin.Droid
{
	// ReSharper disable once InconsistentNaming
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "13.2.2.120")]
	public partial class Resource
	{
		static Resource ()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7F030000
			public const int Tabbar = 2130903040;
			
			// aapt resource value: 0x7F030001
			public const int Toolbar = 2130903041;
			
			static Layout ()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
			}
			
			private Layout ()
			{
			}
		}
		
		public partial class Mipmap
		{
			
			// aapt resource value: 0x7F040000
			public const int ic_launcher = 2130968576;
			
			static Mipmap ()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
			}
			
			private Mipmap ()
			{
			}
		}
		
		public partial class Raw
		{
			
			// aapt resource value: 0x7F050000
			public const int beep = 2131034112;
			
			// aapt resource value: 0x7F050001
			public const int confirm = 2131034113;
			
			// aapt resource value: 0x7F050002
			public const int failure = 2131034114;
			
			// aapt resource value: 0x7F050003
			public const int success = 2131034115;
			
			static Raw ()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
			}
			
			private Raw ()
			{
			}
		}
	}
}
#pragma warning restore 1591
