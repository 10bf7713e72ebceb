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
			
			// aapt resource value: 0x7f040006
			public const int anim_in = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int anim_out = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int anim_in_left = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int anim_in_right = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int anim_out_left = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int anim_out_right = 2130968587;
			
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
			
			// aapt resource value: 0x7f02000b
			public const int add_icon = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int gallery_background = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int image_border = 2130837517;
			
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
			
			// aapt resource value: 0x7f070018
			public const int article_categories = 2131165208;
			
			// aapt resource value: 0x7f070019
			public const int article_webview = 2131165209;
			
			// aapt resource value: 0x7f07001a
			public const int background_progress = 2131165210;
			
			// aapt resource value: 0x7f07001b
			public const int camera_image = 2131165211;
			
			// aapt resource value: 0x7f07001c
			public const int categories_gallery = 2131165212;
			
			// aapt resource value: 0x7f07001d
			public const int clear_cache = 2131165213;
			
			// aapt resource value: 0x7f07001e
			public const int CoverImage = 2131165214;
			
			// aapt resource value: 0x7f07001f
			public const int current_date = 2131165215;
			
			// aapt resource value: 0x7f070020
			public const int galleries = 2131165216;
			
			// aapt resource value: 0x7f070021
			public const int gallery = 2131165217;
			
			// aapt resource value: 0x7f070022
			public const int gallery_categories = 2131165218;
			
			// aapt resource value: 0x7f070023
			public const int gallery_webview = 2131165219;
			
			// aapt resource value: 0x7f070024
			public const int home_category_underline = 2131165220;
			
			// aapt resource value: 0x7f070026
			public const int home_this_category_text = 2131165222;
			
			// aapt resource value: 0x7f070027
			public const int multimedia_categories = 2131165223;
			
			// aapt resource value: 0x7f070028
			public const int multimedia_webview = 2131165224;
			
			// aapt resource value: 0x7f070029
			public const int press_image = 2131165225;
			
			// aapt resource value: 0x7f07002a
			public const int test_switcher = 2131165226;
			
			// aapt resource value: 0x7f07002b
			public const int TitleText = 2131165227;
			
			// aapt resource value: 0x7f07002c
			public const int toggle_scheduler = 2131165228;
			
			// aapt resource value: 0x7f07002d
			public const int video_image = 2131165229;
			
			// aapt resource value: 0x7f07002e
			public const int viewFlipper = 2131165230;
			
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
			
			// aapt resource value: 0x7f030005
			public const int index = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int test_screen = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int ContentLabel = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int GalleryItem = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int home_category_row = 2130903049;
			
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
