/*
 * Resolves the effective look of one swipe item. Each getter passes the item's own property, the
 * matching property on the parent grid's SwipeItemAppearance, and a theme key, in that order.
 * FontFamily passes a delegate that returns null in place of a key.
 */
using DevExpress.Maui.DataGrid.Internal;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace DevExpress.Maui.DataGrid {
    public class SwipeItemActualAppearance : DataGridViewActualAppearanceBase {
        internal SwipeItemActualAppearance(SwipeItem owner) : base(owner) { }
        protected override SwipeItem Element { get { return (SwipeItem)base.Element; } }
        /// <summary>
        /// Null when the item or its parent grid is missing.
        /// </summary>
        SwipeItemAppearance Appearance { get { return Element?.Parent?.SwipeItemAppearance; } }
        public Color BackgroundColor { get { return (Color)GetValue(Element, SwipeItem.BackgroundColorProperty, Appearance, DataGridItemAppearanceBase.BackgroundColorProperty, "PrimaryAccent"); } }
        public string FontFamily { get { return (string)GetValue(Element, SwipeItem.FontFamilyProperty, Appearance, DataGridItemAppearanceBase.FontFamilyProperty, () => null); } }
        public double FontSize { get { return (double)GetValue(Element, SwipeItem.FontSizeProperty, Appearance, DataGridItemAppearanceBase.FontSizeProperty, "SwipeButtonFontSize"); } }
        public FontAttributes FontAttributes { get { return (FontAttributes)GetValue(Element, SwipeItem.FontAttributesProperty, Appearance, DataGridItemAppearanceBase.FontAttributesProperty, "SwipeButtonFontAttributes"); } }
        public Color FontColor { get { return (Color)GetValue(Element, SwipeItem.FontColorProperty, Appearance, DataGridItemAppearanceBase.FontColorProperty, "Foreground_On_Accent"); } }
        public TextDecorations TextDecorations { get { return (TextDecorations)GetValue(Element, SwipeItem.TextDecorationsProperty, Appearance, DataGridItemAppearanceBase.TextDecorationsProperty, "SwipeButtonTextDecorations"); } }
        /// <summary>
        /// Width is the only value read from a property declared on SwipeItemAppearance itself; the
        /// others use properties from DataGridItemAppearanceBase.
        /// </summary>
        public double Width { get { return (double)GetValue(Element, SwipeItem.WidthProperty, Appearance, SwipeItemAppearance.WidthProperty, "SwipeButtonWidth"); } }
    }
}
