using System;
using System.IO;
using System.Text;

namespace Obnolin
{
    // Windows shortcuts (.lnk), written in the shell link file format without COM.
    static class Link
    {
        // Writes name.lnk to target in folder when create, deletes it when not. A folder that has
        // no path on this system is logged and left alone.
        public static void Update(Environment.SpecialFolder folder, string target, string name, bool create)
        {
            try
            {
                string folderPath = Environment.GetFolderPath(folder);
                if (string.IsNullOrEmpty(folderPath))
                {
                    DTSettings.log("No path for the folder " + folder + ", shortcut not updated");
                    return;
                }
                string shortcut = Path.Combine(folderPath, name + ".lnk");
                if (!create)
                {
                    File.Delete(shortcut);
                    return;
                }
                byte[] basePath = Encoding.Default.GetBytes(target + "\0");
                const int linkInfoHeaderSize = 0x1C, volumeIdSize = 0x11;
                using (BinaryWriter w = new BinaryWriter(File.Create(shortcut)))
                {
                    // ShellLinkHeader: size, CLSID, flags (HasLinkInfo), attributes, three file
                    // times, file size, icon index, show command (normal), hot key, reserved.
                    w.Write(0x4C);
                    w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                    w.Write(0x02);
                    w.Write(0x80);
                    w.Write(new byte[24]);
                    w.Write(0);
                    w.Write(0);
                    w.Write(1);
                    w.Write(new byte[12]);
                    // LinkInfo: a fixed volume and the local base path, with an empty suffix.
                    w.Write(linkInfoHeaderSize + volumeIdSize + basePath.Length + 1);
                    w.Write(linkInfoHeaderSize);
                    w.Write(1);
                    w.Write(linkInfoHeaderSize);
                    w.Write(linkInfoHeaderSize + volumeIdSize);
                    w.Write(0);
                    w.Write(linkInfoHeaderSize + volumeIdSize + basePath.Length);
                    w.Write(volumeIdSize);
                    w.Write(3);
                    w.Write(0);
                    w.Write(0x10);
                    w.Write((byte)0);
                    w.Write(basePath);
                    w.Write((byte)0);
                    // TerminalBlock
                    w.Write(0);
                }
            }
            catch (Exception e)
            {
                DTSettings.log("Could not update the shortcut " + name, e.Message);
            }
        }
    }
}
