// Stands for WUL.Forms.WSSkinImageList, the UI library's component that fills an ImageList from a skin part's images.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WUL.Engine;

namespace WUL.Forms
{
    public class WSSkinImageList : Component
    {
        string skinName;

        public ImageList ImageList { get; set; }

        // Setting it fills ImageList with the images <SkinName>(0), (1), ... found in the skin; none when the art is missing.
        public string SkinName
        {
            get { return skinName; }
            set
            {
                skinName = value;
                if (ImageList == null || string.IsNullOrEmpty(value))
                    return;
                ImageList.Images.Clear();
                SkinItemPart part;
                for (int i = 0; (part = SkinEngine.LoadSkinPart(value, i)) != null; i++)
                    ImageList.Images.Add(part.Image);
            }
        }
    }
}
