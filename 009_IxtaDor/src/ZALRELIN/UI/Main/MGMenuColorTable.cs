/*
 * Supplies a fixed palette to the Windows Forms professional toolstrip renderer, which reads these
 * overridden properties whenever it paints a menu strip, toolbar, status strip or drop-down. Every
 * property returns one of three shared colours: white for ordinary fills, light blue for selected
 * (mouse-over) items, and a blue-grey for borders and separators. Because the begin, middle and
 * end of each gradient return the same colour, every gradient the renderer draws comes out as a
 * flat fill. The class holds no per-instance state, so one instance can serve several renderers.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZALRELIN.UI.Main
{
    public sealed class MGMenuColorTable : ProfessionalColorTable
    {
        /// <summary>
        /// Outline colour for menus, menu items, checked, pressed and selected buttons, the toolbar
        /// border and the dark edge of separators; changing it restyles every edge at once.
        /// </summary>
        private  static readonly Color SVR_Border_Color = Color.FromArgb(207, 219, 228);
        /// <summary>
        /// Plain white used for backgrounds, grips and image margins, and also for the pressed and
        /// checked fills, so pressing or checking a button changes no fill, only its outline.
        /// </summary>
        private static readonly Color SVR_STYLE_COLOR = Color.FromArgb(255, 255, 255);
        /// <summary>
        /// Light blue reserved for the selected state of buttons, check areas and menu items; it is
        /// the only colour that changes an item's fill as the pointer moves over it.
        /// </summary>
        private static readonly Color SVR_SELECT_COLOR = Color.FromArgb(216, 237, 253);


        /// <summary>
        /// 工具  栏项界面的顶端变暗部分
        /// </summary>
        public override Color ToolStripGradientBegin
        {
            // Begin, middle and end of the toolbar gradient all return white, so the toolbar
            // background is drawn as a solid fill with no shading.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏或菜单界面的底端变暗部分
        /// </summary>
        public override Color ToolStripGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按钮已选择的渐变色开始点
        /// </summary>
        public override Color ButtonCheckedGradientBegin
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按钮已选择的渐变色结束点
        /// </summary>
        public override Color ButtonCheckedGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按钮已选择的中间的渐变色
        /// </summary>
        public override Color ButtonCheckedGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 已经选择的非渐变按钮背景色
        /// </summary>
        public override Color ButtonCheckedHighlight
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 已经选择的非渐变按钮边框颜色
        /// </summary>
        public override Color ButtonCheckedHighlightBorder
        {
            // A checked button is outlined in the border colour while its fill stays white, so the
            // outline alone marks the checked state.
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 已经按下的非渐变按钮边框颜色
        /// </summary>
        public override Color ButtonPressedBorder
        {
            // Pressed buttons get the same outline as checked and selected ones; the pressed fill
            // stays white.
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 按钮被按下时的颜色范围开始点
        /// </summary>
        public override Color ButtonPressedGradientBegin
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按钮被按下时的颜色范围结束点
        /// </summary>
        public override Color ButtonPressedGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按钮被按下时的颜色范围中间点
        /// </summary>
        public override Color ButtonPressedGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 鼠标按下的背景颜色
        /// </summary>
        public override Color ButtonPressedHighlight
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按下的按钮的边框颜色
        /// </summary>
        public override Color ButtonPressedHighlightBorder
        {
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 选中的按钮的边框颜色
        /// </summary>
        public override Color ButtonSelectedBorder
        {
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 选中的按钮的颜色范围开始点
        /// </summary>
        public override Color ButtonSelectedGradientBegin
        {
            // Begin, end and middle of the selected gradient match, so the hover highlight is a
            // flat light-blue block rather than a gradient.
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 选中的按钮的颜色范围结束点
        /// </summary>
        public override Color ButtonSelectedGradientEnd
        {
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 选中的按钮的颜色范围中间点
        /// </summary>
        public override Color ButtonSelectedGradientMiddle
        {
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 鼠标选中的背景颜色
        /// </summary>
        public override Color ButtonSelectedHighlight
        {
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 鼠标选中的框颜色
        /// </summary>
        public override Color ButtonSelectedHighlightBorder
        {
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 允许点击状态时的背景颜色
        /// </summary>
        public override Color CheckBackground
        {
            // The check area stays white in its normal and pressed states and turns light blue
            // only when selected.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 按下状态时的背景颜色
        /// </summary>
        public override Color CheckPressedBackground
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 选中状态时的背景颜色
        /// </summary>
        public override Color CheckSelectedBackground
        {
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 工具栏抓取手柄的阴影颜色
        /// </summary>
        public override Color GripDark
        {
            // Both grip colours equal the toolbar fill, so the grip dots blend into the white
            // background.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏抓取手柄的高亮颜色
        /// </summary>
        public override Color GripLight
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 菜单的边框颜色
        /// </summary>
        public override Color MenuBorder
        {
            // Drop-down menus are framed in the border colour, matching the button outlines.
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 菜单选项的边框颜色
        /// </summary>
        public override Color MenuItemBorder
        {
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 显示子菜单选项的顶端变暗背景色
        /// </summary>
        public override Color MenuItemPressedGradientBegin
        {
            // Unlike the hover state, the pressed state of a menu item keeps a white fill.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 显示子菜单选项的底端变暗背景色
        /// </summary>
        public override Color MenuItemPressedGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 显示子菜单选项的中间部分变暗背景色
        /// </summary>
        public override Color MenuItemPressedGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 菜单项被选择状态的背景颜色
        /// </summary>
        public override Color MenuItemSelected
        {
            // MenuItemSelected and both ends of the selected gradient share light blue, so a
            // hovered item looks the same whichever of these the renderer reads.
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 菜单项被选择状态的开始渐变颜色
        /// </summary>
        public override Color MenuItemSelectedGradientBegin
        {
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 菜单项被选择状态的结束渐变颜色
        /// </summary>
        public override Color MenuItemSelectedGradientEnd
        {
            get
            {
                return SVR_SELECT_COLOR;
            }
        }
        /// <summary>
        /// 根菜单工具条的渐变色开始点
        /// </summary>
        public override Color MenuStripGradientBegin
        {
            // The root menu strip is white, matching the toolbar and drop-down backgrounds.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 根菜单工具条的渐变色结束点
        /// </summary>
        public override Color MenuStripGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏面板的渐变色开始点
        /// </summary>
        public override Color ToolStripPanelGradientBegin
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏面板的渐变色结束点
        /// </summary>
        public override Color ToolStripPanelGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏内容面板渐变色开始点
        /// </summary>
        public override Color ToolStripContentPanelGradientBegin
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏内容面板渐变色结束点
        /// </summary>
        public override Color ToolStripContentPanelGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏背景渐变色中间点
        /// </summary>
        public override Color ToolStripGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 图像栏渐变色开始点
        /// </summary>
        public override Color ImageMarginGradientBegin
        {
            // The image margin column is white in both its normal and revealed states, so icons
            // sit on the same white as the item text.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 图像栏渐变色结束点
        /// </summary>
        public override Color ImageMarginGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 图像栏渐变色中间点
        /// </summary>
        public override Color ImageMarginGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 菜单被选择时的图像栏的开始点
        /// </summary>
        public override Color ImageMarginRevealedGradientBegin
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 菜单被选择时的图像栏的结束点
        /// </summary>
        public override Color ImageMarginRevealedGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 菜单被选择时的图像栏的中间值
        /// </summary>
        public override Color ImageMarginRevealedGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// OverflowButton的开始渐变色
        /// </summary>
        public override Color OverflowButtonGradientBegin
        {
            // The overflow button keeps the toolbar's white and so has no distinct shading.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// OverflowButton的结束渐变色
        /// </summary>
        public override Color OverflowButtonGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// OverflowButton的中间渐变色
        /// </summary>
        public override Color OverflowButtonGradientMiddle
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏容器的开始渐变色
        /// </summary>
        public override Color RaftingContainerGradientBegin
        {
            // The rafting container is white like the other containers.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏容器的结束渐变色
        /// </summary>
        public override Color RaftingContainerGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 分隔符暗边
        /// </summary>
        public override Color SeparatorDark
        {
            // Separators draw a border-colour dark edge with a white light edge, which on a white
            // background shows as a single thin line.
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 分隔符亮边
        /// </summary>
        public override Color SeparatorLight
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 状态栏条的开始渐变色
        /// </summary>
        public override Color StatusStripGradientBegin
        {
            // The status strip uses the same flat white as the other strips.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 状态栏条的结束渐变色
        /// </summary>
        public override Color StatusStripGradientEnd
        {
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
        /// <summary>
        /// 工具栏边框
        /// </summary>
        public override Color ToolStripBorder
        {
            // The toolbar outline shares the border colour used for buttons and menus.
            get
            {
                return SVR_Border_Color;
            }
        }
        /// <summary>
        /// 工具栏下拉菜单的背景
        /// </summary>
        public override Color ToolStripDropDownBackground
        {
            // The drop-down background is white, matching the image margin, so the whole drop-down
            // reads as one flat surface.
            get
            {
                return SVR_STYLE_COLOR;
            }
        }
    }
}
