/*
 * Extends the Forms text entry with corner radius, border thickness, border colour and padding,
 * each kept in a bindable property so styles, XAML and bindings can set it. The class only stores
 * these values and nothing here draws them, so a platform renderer must read them for them to have
 * any visual effect.
 */
using Xamarin.Forms;

namespace UnionBudget.Global
{
    public sealed class StandardEntry : Xamarin.Forms.Entry
    {
        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        public Thickness Padding
        {
            get { return (Thickness)GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }


        /// <summary>
        /// The defaults give square corners and no visible border, since thickness starts at 0 and
        /// colour is transparent.
        /// </summary>
        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(StandardEntry), 0);
        public static BindableProperty BorderThicknessProperty = BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(StandardEntry), 0);
        /// <summary>
        /// Padding defaults to 5 on every side.
        /// </summary>
        public static BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(StandardEntry), new Thickness(5));
        public static BindableProperty BorderColorProperty = BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(StandardEntry), Color.Transparent);
    }
}
