/*
 * Declares Active Desktop constants and the interop struct layouts used to exchange component,
 * position, state and wallpaper-option data with the Windows shell, plus an ANIMATIONINFO struct
 * that fills in its own size. Every struct uses sequential layout, so its fields sit in
 * declaration order as native code expects. Fields marked UnmanagedType.Bool cross as 4-byte
 * BOOLs, and strings cross as fixed inline character buffers. No dwSize field is set in this code,
 * while the ANIMATIONINFO constructor computes its cbSize.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace Obnolin
{
	public class _win32
	{
		// Active Desktop constants
		public const Int32 MAX_PATH = 260;
		/// <summary>
		/// Component type codes from 0 to 3, each naming one kind of component.
		/// </summary>
		public const Int32 COMP_TYPE_CONTROL = 3;
		public const Int32 COMP_TYPE_HTMLDOC = 0;
		public const Int32 COMP_TYPE_PICTURE = 1;
		public const Int32 COMP_TYPE_WEBSITE = 2;
		/// <summary>
		/// Single-bit masks from 0x0001 to 0x4000 that can be combined with |.
		/// </summary>
		public const Int32 COMP_ELEM_TYPE = 0x00000001;
		public const Int32 COMP_ELEM_CHECKED = 0x00000002;
		public const Int32 COMP_ELEM_DIRTY = 0x00000004;
		public const Int32 COMP_ELEM_NOSCROLL = 0x00000008;
		public const Int32 COMP_ELEM_POS_LEFT = 0x00000010;
		public const Int32 COMP_ELEM_POS_TOP = 0x00000020;
		public const Int32 COMP_ELEM_SIZE_WIDTH = 0x00000040;
		public const Int32 COMP_ELEM_SIZE_HEIGHT = 0x00000080;
		public const Int32 COMP_ELEM_POS_ZINDEX = 0x00000100;
		public const Int32 COMP_ELEM_SOURCE = 0x00000200;
		public const Int32 COMP_ELEM_FRIENDLYNAME = 0x00000400;
		public const Int32 COMP_ELEM_SUBSCRIBEDURL = 0x00000800;
		public const Int32 COMP_ELEM_ORIGINAL_CSI = 0x00001000;
		public const Int32 COMP_ELEM_RESTORED_CSI = 0x00002000;
		public const Int32 COMP_ELEM_CURITEMSTATE = 0x00004000;
		/// <summary>
		/// The OR of all fifteen element bits, 0x0001 through 0x4000, which is 0x7FFF (32767).
		/// </summary>
		public const Int32 COMP_ELEM_ALL = (COMP_ELEM_TYPE | COMP_ELEM_CHECKED | COMP_ELEM_DIRTY | COMP_ELEM_NOSCROLL | COMP_ELEM_POS_LEFT | COMP_ELEM_POS_TOP
			| COMP_ELEM_SIZE_WIDTH | COMP_ELEM_SIZE_HEIGHT | COMP_ELEM_POS_ZINDEX | COMP_ELEM_SOURCE | COMP_ELEM_FRIENDLYNAME
			| COMP_ELEM_SUBSCRIBEDURL | COMP_ELEM_ORIGINAL_CSI | COMP_ELEM_RESTORED_CSI | COMP_ELEM_CURITEMSTATE);
		public const Int32 COMPONENT_DEFAULT_LEFT = 0xFFFF;
		public const Int32 COMPONENT_DEFAULT_TOP = 0xFFFF;

		public const Int32 AD_APPLY_SAVE = 0x00000001;
		public const Int32 AD_APPLY_HTMLGEN = 0x00000002;
		public const Int32 AD_APPLY_REFRESH = 0x00000004;
		/// <summary>
		/// 1 | 2 | 4 = 7; FORCE, BUFFERED_REFRESH and DYNAMICREFRESH are separate bits outside this
		/// value.
		/// </summary>
		public const Int32 AD_APPLY_ALL = (AD_APPLY_SAVE | AD_APPLY_HTMLGEN | AD_APPLY_REFRESH);
		public const Int32 AD_APPLY_FORCE = 0x00000008;
		public const Int32 AD_APPLY_BUFFERED_REFRESH = 0x00000010;
		public const Int32 AD_APPLY_DYNAMICREFRESH = 0x00000020;

		/// <summary>
		/// Item state values 1, 2 and 4, one bit each.
		/// </summary>
		public const Int32 IS_NORMAL = 0x00000001;
		public const Int32 IS_FULLSCREEN = 0x00000002;
		public const Int32 IS_SPLIT = 0x00000004;

		/// <summary>
		/// Consecutive style codes from 0 to 3.
		/// </summary>
		public const Int32 WPSTYLE_CENTER = 0;
		public const Int32 WPSTYLE_TILE = 1;
		public const Int32 WPSTYLE_STRETCH = 2;
		public const Int32 WPSTYLE_MAX = 3;

		/// <summary>
		/// Native size is 12 bytes: dwSize plus two 4-byte BOOLs.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct _tagCOMPONENTSOPT
		{
			public Int32 dwSize;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fEnableComponents;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fActiveDesktop;
		}

		/// <summary>
		/// CharSet.Auto selects 2-byte characters on Unicode Windows, so the ByValTStr strings
		/// below are embedded as fixed arrays inside the struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		public struct _tagCOMPONENT
		{
			public Int32 dwSize;
			public Int32 dwID;
			public Int32 iComponentType;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fChecked;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fDirty;
			[MarshalAs(UnmanagedType.Bool)]
			public bool fNoScroll;
			/// <summary>
			/// Embedded by value, so the position struct sits inline within the component layout.
			/// </summary>
			public _tagCOMPPOS cpPos;
			/// <summary>
			/// 260 characters, or 520 bytes under Unicode; a longer string is cut to fit the
			/// buffer.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
			public String wszFriendlyName;
			/// <summary>
			/// Source and subscribed URL each take a 2084-character inline buffer, 4168 bytes under
			/// Unicode.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2084)]
			public String wszSource;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 2084)]
			public String wszSubscribedURL;
			public Int32 dwCurItemState;
			public _tagCOMPSTATEINFO csiOriginal;
			public _tagCOMPSTATEINFO csiRestored;
		}

		/// <summary>
		/// Eleven 4-byte fields, three of them BOOLs, for 44 bytes; the fields are private, so
		/// values only arrive through marshaling.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct _tagCOMPPOS
		{
			private Int32 dwSize;
			private Int32 iLeft;
			private Int32 iTop;
			private Int32 dwWidth;
			private Int32 dwHeight;
			private Int32 izIndex;
			[MarshalAs(UnmanagedType.Bool)]
			private bool fCanResize;
			[MarshalAs(UnmanagedType.Bool)]
			private bool fCanResizeX;
			[MarshalAs(UnmanagedType.Bool)]
			private bool fCanResizeY;
			private Int32 iPreferredLeftPercent;
			private Int32 iPreferredTopPercent;
		}

		/// <summary>
		/// Six Int32 fields, 24 bytes, with private fields that only marshaling fills.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct _tagCOMPSTATEINFO
		{
			private Int32 dwSize;
			private Int32 iLeft;
			private Int32 iTop;
			private Int32 dwWidth;
			private Int32 dwHeight;
			private Int32 dwItemState;
		}

		/// <summary>
		/// Two Int32 fields, 8 bytes.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct _tagWALLPAPEROPT
		{
			public Int32 dwSize;
			public Int32 dwStyle;
		}
	}

	public struct ANIMATIONINFO
	{
		public UInt32 cbSize;
		public Int32 iMinAnimate;
		/// <summary>
		/// Marshal.SizeOf gives 8 here (UInt32 plus Int32); a struct made with
		/// default(ANIMATIONINFO) has cbSize 0, so this constructor is the one that sets it.
		/// </summary>
		public ANIMATIONINFO(Int32 iMinAnimate)
		{
			this.cbSize = (UInt32)Marshal.SizeOf(typeof(ANIMATIONINFO));
			this.iMinAnimate = iMinAnimate;
		}
	}
}
