/*
 * Applies visual presets to Xamarin.Forms controls through a lazily created shared instance. Each
 * Makeup method takes a control and a [Flags] style value and sets a background, text color, font
 * or image source for each flag it finds. Flags are tested one after another, so when two set the
 * same property the later test wins.
 */
using Priravex.Control;
using Priravex.Tools;
using System;
using Xamarin.Forms;

namespace Priravex.Tools
{
    public class Styler
    {
        public static readonly Color DefaultButtonTextColor = Color.Black;

        private static Styler instance;

        public static Styler GetInstance()
        {
            if (Styler.instance == null)
            {
                Styler.instance = new Styler();
            }
            return Styler.instance;
        }

        /// <summary>
        /// Every button gets a transparent background, and an ImageButton gets its picture from
        /// SourceName. The text color is always set, to white with WhiteText and to black
        /// otherwise. Calling with no style uses Blue, while passing Default sets no image.
        /// </summary>
        public void MakeupButton(Button button, buttonStyle style = buttonStyle.Blue)
        {
            button.BackgroundColor = Color.Transparent;

            if (button is Priravex.Control.ImageButton)
            {
                if (style.HasFlag(buttonStyle.Blue))
                {
                    ((Priravex.Control.ImageButton)button).SourceName = "btn_blue.png";
                }
                // The image checks run in the order Blue, DarkBorder, Gray, White, so Blue | White
                // ends with btn_white.png.
                if (style.HasFlag(buttonStyle.DarkBorder))
                {
                    ((Priravex.Control.ImageButton)button).SourceName = "btn_darkborder.png";
                }
                if (style.HasFlag(buttonStyle.Gray))
                {
                    ((Priravex.Control.ImageButton)button).SourceName = "btn_gray.png";
                }
                if (style.HasFlag(buttonStyle.White))
                {
                    ((Priravex.Control.ImageButton)button).SourceName = "btn_white.png";
                }
            }

            if (style.HasFlag(buttonStyle.Title))
            {
                // Changes the Text itself rather than only its display, so the original casing is
                // lost. The Text must be non-null when Title is set.
                button.Text = button.Text.ToUpper();
                button.FontAttributes = FontAttributes.Bold;
            }

            if (style.HasFlag(buttonStyle.WhiteText))
            {
                button.TextColor = Color.White;
            }
            else
            {
                button.TextColor = DefaultButtonTextColor;
            }
        }

        public void MakeupLabel(Label label, labelStyle labelStyle = labelStyle.Default)
        {
            if (labelStyle.HasFlag(labelStyle.Gray))
            {
                label.BackgroundColor = Color.FromHex(BusinessLibrary.ColorPreset.Grey63);
            }
            if (labelStyle.HasFlag(labelStyle.WhiteText))
            {
                label.TextColor = Color.FromHex(BusinessLibrary.ColorPreset.FullWhite);
            }
            // Tested after WhiteText, so a label with both flags ends up gray.
            if (labelStyle.HasFlag(labelStyle.GrayText))
            {
                label.TextColor = Color.FromHex(BusinessLibrary.ColorPreset.AndroidGray);
            }
        }

        public void MakeupPage(Page page, PageStyle pageStyle)
        {
            if (pageStyle.HasFlag(PageStyle.LightGray))
            {
                page.BackgroundColor = Color.FromHex(BusinessLibrary.ColorPreset.Background);
            }

        }

        public void MakeupLayout(Layout layout, layoutStyle layoutStyle = layoutStyle.Default)
        {
            if (layoutStyle.HasFlag(layoutStyle.BluePriravex))
            {
                layout.BackgroundColor = Color.FromHex(BusinessLibrary.ColorPreset.ColorAccent);
            }
        }

        public void MakeupView(View view, viewStyle viewStyle =viewStyle.Default)
        {
            if (viewStyle.HasFlag(viewStyle.LightGray))
            {
                view.BackgroundColor = Color.FromHex(BusinessLibrary.ColorPreset.Background);
            }
            // Tested after LightGray, so a view with both flags ends up transparent.
            if (viewStyle.HasFlag(viewStyle.Transparent))
            {
                view.BackgroundColor = Color.Transparent;
            }
        }

        [Flags]
        public enum PageStyle
        {
            LightGray = 0x1
        }

        [Flags]
        public enum buttonStyle
        {
            Default = 0x00,
            Blue = 0x1,     // 00000001
            DarkBorder = 0x2,
            Gray = 0x4,
            White = 0x8,
            Title = 0x10,
            WhiteText = 0x20,
        }

        [Flags]
        public enum labelStyle
        {
            Default = 0x00,
            Gray = 0x1,
            WhiteText = 0x2,
            BlackText = 0x4,
            GrayText = 0x8,
        }

        [Flags]
        public enum layoutStyle
        {
            Default = 0x00,
            BluePriravex = 0x1,
        }

        [Flags]
        public enum viewStyle
        {
            Default = 0x00,
            LightGray = 0x1,
            Transparent = 0x2,
        }
    }
}
