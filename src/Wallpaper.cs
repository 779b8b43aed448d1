using System.Security;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace Obnolin {
    public class Wallpaper {
        const int SPI_SETDESKWALLPAPER = 20;
        const int SPIF_UPDATEINIFILE = 0x01;
        const int SPIF_SENDWININICHANGE = 0x02;

        public enum Style { Tiled = _win32.WPSTYLE_TILE }

        [DllImport("user32.dll", EntryPoint = "SystemParametersInfo", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        // Records the style where Windows keeps it and hands the picture to the desktop.
        public static bool Set(string path, Style style) {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Control Panel\Desktop")) {
                key.SetValue("WallpaperStyle", "0");
                key.SetValue("TileWallpaper", style == Style.Tiled ? "1" : "0");
            }
            return SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, path, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE) != 0;
        }

        public static void Clear() {
            SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, "", SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
        }
    }
}
