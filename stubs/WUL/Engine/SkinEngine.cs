// Stands for WUL.Engine.SkinEngine, the UI library's skin store: images read from the skin folder <exe>/Skin/<name>.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WUL.Engine
{
    public static class SkinEngine
    {
        static readonly string[] extensions = { ".png", ".gif", ".bmp", ".jpg" };
        static readonly Dictionary<string, SkinItemPart> parts = new Dictionary<string, SkinItemPart>(StringComparer.OrdinalIgnoreCase);
        static readonly SkinReader reader = new SkinReader();

        public static string SkinPath { get; set; }

        public static SkinReader SkinReader
        {
            get { return reader; }
        }

        public static void ChangeSkin(string skinName)
        {
            SkinPath = Path.Combine(Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Skin"), skinName);
            LoadAllSkin();
        }

        // Drops the parts read from the previous skin folder; parts are read again from SkinPath on demand.
        public static void LoadAllSkin()
        {
            lock (parts)
                parts.Clear();
        }

        // The part already read, or null.
        public static SkinItemPart GetSkinPart(string name, int index)
        {
            SkinItemPart part;
            lock (parts)
                parts.TryGetValue(name + "(" + index + ")", out part);
            return part;
        }

        // Reads image <name>(<index>) from the skin folder (index 0 may also be <name>); null when the art is missing.
        public static SkinItemPart LoadSkinPart(string name, int index)
        {
            string key = name + "(" + index + ")";
            lock (parts)
            {
                SkinItemPart part;
                if (parts.TryGetValue(key, out part))
                    return part;
                Image image = reader.LoadSkinImage(key, "", "");
                if (image == null && index == 0)
                    image = reader.LoadSkinImage(name, "", "");
                part = image == null ? null : new SkinItemPart(name, index, image);
                parts[key] = part;
                return part;
            }
        }

        // The image for a control's skin name, "Name" or "Name(n)"; null when the art is missing.
        public static Image GetImage(string skinName)
        {
            if (string.IsNullOrEmpty(skinName))
                return null;
            int index = 0;
            string name = skinName;
            int open = skinName.LastIndexOf('(');
            if (open > 0 && skinName.EndsWith(")") && int.TryParse(skinName.Substring(open + 1, skinName.Length - open - 2), out index))
                name = skinName.Substring(0, open);
            SkinItemPart part = LoadSkinPart(name, index);
            return part == null ? null : part.Image;
        }

        internal static string FindFile(string folder, string fileName)
        {
            if (SkinPath == null)
                return null;
            string path = Path.Combine(Path.Combine(SkinPath, folder ?? ""), fileName);
            if (File.Exists(path))
                return path;
            foreach (string ext in extensions)
            {
                if (File.Exists(path + ext))
                    return path + ext;
            }
            return null;
        }
    }

    public class SkinReader
    {
        // Reads an image file from the skin folder (or its subfolder); the file name may leave out the extension.
        // The third argument is accepted and not used. Returns null when the file is missing.
        public Image LoadSkinImage(string fileName, string folder, string key)
        {
            string path = SkinEngine.FindFile(folder, fileName);
            if (path == null)
                return null;
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
        }
    }

    public class SkinItemPart
    {
        public SkinItemPart(string name, int index, Image image)
        {
            Name = name;
            Index = index;
            Image = image;
        }

        public string Name { get; private set; }

        public int Index { get; private set; }

        public Image Image { get; private set; }
    }
}
