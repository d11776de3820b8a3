/*
 * Bit flags for the Win32 SHGetFileInfo call, combined with bitwise OR; the Flags attribute makes
 * combined values print as member lists.
 */
using System;

namespace SendTo.Code.Enums
{
    [Flags]
    public enum ShGetFileInfoConstants
    {
        SHGFI_ICON = 0x100,
        SHGFI_DISPLAYNAME = 0x200,
        SHGFI_TYPENAME = 0x400,
        SHGFI_ATTRIBUTES = 0x800,
        SHGFI_ICONLOCATION = 0x1000,
        SHGFI_EXETYPE = 0x2000,
        SHGFI_SYSICONINDEX = 0x4000,
        SHGFI_LINKOVERLAY = 0x8000,
        SHGFI_SELECTED = 0x10000,
        SHGFI_ATTR_SPECIFIED = 0x20000,
        /// <summary>
        /// Zero, so it sets no bit: a large icon is what results whenever SHGFI_SMALLICON is not
        /// set.
        /// </summary>
        SHGFI_LARGEICON = 0x0,
        SHGFI_SMALLICON = 0x1,
        SHGFI_OPENICON = 0x2,
        SHGFI_SHELLICONSIZE = 0x4,
        SHGFI_USEFILEATTRIBUTES = 0x10,
        SHGFI_ADDOVERLAYS = 0x20,
        SHGFI_OVERLAYINDEX = 0x40
    }
}
