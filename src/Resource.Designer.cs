#pragma warning disable 1591

namespace DorviRen {

	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Novell.MonoDroid.Build.Tasks", "1.0.0.0")]
	public partial class Resource {

		static Resource()
		{
		}

		public static void UpdateIdValues()
		{
		}
		
		public partial class Animation
		{
			
			// aapt resource value: 0x7f040000
			public const int ImageIn = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int ImageOut = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int SlideInLeft = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int SlideInRight = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int SlideOutLeft = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int SlideOutRight = 2130968581;
			
			static Animation()
			{
			}
			
			private Animation()
			{
			}
		}
		
		public partial class Attribute
		{
			
			static Attribute()
			{
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Color
		{
			
			// aapt resource value: 0x7f050000
			public const int splashBackground = 2131034112;
			
			static Color()
			{
			}
			
			private Color()
			{
			}
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int BigLogo = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int CameraIcon = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int CategoryItemBackground = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int empty = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int GalleryDetailsBackground = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int GalleryPreviewBackground = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int icon = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int Logo = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int PressIcon = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int Splash = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int VideoIcon = 2130837514;
			
			static Drawable()
			{
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f07000c
			public const int articleCategories = 2131165196;
			
			// aapt resource value: 0x7f07000d
			public const int articleWeb = 2131165197;
			
			// aapt resource value: 0x7f070008
			public const int cameraImage = 2131165192;
			
			// aapt resource value: 0x7f070002
			public const int categoryItems = 2131165186;
			
			// aapt resource value: 0x7f070000
			public const int categoryName = 2131165184;
			
			// aapt resource value: 0x7f07000a
			public const int date = 2131165194;
			
			// aapt resource value: 0x7f070016
			public const int deleteCache = 2131165206;
			
			// aapt resource value: 0x7f07000b
			public const int flipper = 2131165195;
			
			// aapt resource value: 0x7f07000e
			public const int galleryCategories = 2131165198;
			
			// aapt resource value: 0x7f070012
			public const int galleryImages = 2131165202;
			
			// aapt resource value: 0x7f070010
			public const int galleryPreview = 2131165200;
			
			// aapt resource value: 0x7f07000f
			public const int galleryWeb = 2131165199;
			
			// aapt resource value: 0x7f070003
			public const int image = 2131165187;
			
			// aapt resource value: 0x7f070011
			public const int imageSwitcher = 2131165201;
			
			// aapt resource value: 0x7f070013
			public const int multimediaCategories = 2131165203;
			
			// aapt resource value: 0x7f070014
			public const int multimediaWeb = 2131165204;
			
			// aapt resource value: 0x7f070007
			public const int pressImage = 2131165191;
			
			// aapt resource value: 0x7f070005
			public const int schedulerProgress = 2131165189;
			
			// aapt resource value: 0x7f070017
			public const int schedulerToggle = 2131165207;
			
			// aapt resource value: 0x7f070001
			public const int separator = 2131165185;
			
			// aapt resource value: 0x7f070006
			public const int shadow = 2131165190;
			
			// aapt resource value: 0x7f070015
			public const int switcher = 2131165205;
			
			// aapt resource value: 0x7f070004
			public const int title = 2131165188;
			
			// aapt resource value: 0x7f070009
			public const int videoImage = 2131165193;
			
			static Id()
			{
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int CategoryBox = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int ContentImage = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int GalleryImage = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int Index = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int Test = 2130903044;
			
			static Layout()
			{
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Menu
		{
			
			// aapt resource value: 0x7f060000
			public const int menu = 2131099648;
			
			static Menu()
			{
			}
			
			private Menu()
			{
			}
		}
	}
}
#pragma warning restore 1591
