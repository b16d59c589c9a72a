// Stand-in for UI Toolkit (UnityEngine.UIElements) inline styles: values are kept as set; nothing is laid out.
namespace UnityEngine.UIElements
{
    public enum DisplayStyle { Flex, None }
    public enum Visibility { Visible, Hidden }
    public enum Position { Relative, Absolute }
    public enum LengthUnit { Pixel, Percent }
    public enum StyleKeyword { Undefined, Null, Auto, None, Initial }

    public struct Length
    {
        public float value; public LengthUnit unit;
        public Length(float value, LengthUnit unit = LengthUnit.Pixel) { this.value = value; this.unit = unit; }
        public static implicit operator Length(float value) => new Length(value);
    }
    public struct Background
    {
        public Texture2D texture;
        public static implicit operator Background(Texture2D t) => new Background { texture = t };
    }
    public struct Rotate
    {
        public float angle;
        public Rotate(float angle) { this.angle = angle; }
    }
    public struct StyleEnum<T> where T : struct
    {
        public T value; public StyleKeyword keyword;
        public StyleEnum(T v) { value = v; keyword = StyleKeyword.Undefined; }
        public static implicit operator StyleEnum<T>(T v) => new StyleEnum<T>(v);
        public static implicit operator StyleEnum<T>(StyleKeyword k) => new StyleEnum<T> { keyword = k };
        public static bool operator ==(StyleEnum<T> a, T b) => a.keyword == StyleKeyword.Undefined && a.value.Equals(b);
        public static bool operator !=(StyleEnum<T> a, T b) => !(a == b);
        public override bool Equals(object obj) => obj is StyleEnum<T> o && o.keyword == keyword && o.value.Equals(value);
        public override int GetHashCode() => value.GetHashCode();
    }
    public struct StyleLength
    {
        public Length value; public StyleKeyword keyword;
        public StyleLength(Length v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleLength(float v) : this(new Length(v)) { }
        public static implicit operator StyleLength(Length v) => new StyleLength(v);
        public static implicit operator StyleLength(float v) => new StyleLength(v);
        public static implicit operator StyleLength(StyleKeyword k) => new StyleLength { keyword = k };
    }
    /// <summary>
    /// No keyword here, so a StyleFloat cannot carry Null or Auto; Unity's StyleFloat can.
    /// </summary>
    public struct StyleFloat
    {
        public float value;
        public StyleFloat(float v) { value = v; }
        public static implicit operator StyleFloat(float v) => new StyleFloat(v);
    }
    public struct StyleColor
    {
        public Color value; public StyleKeyword keyword;
        public StyleColor(Color v) { value = v; keyword = StyleKeyword.Undefined; }
        public static implicit operator StyleColor(Color v) => new StyleColor(v);
        public static implicit operator StyleColor(StyleKeyword k) => new StyleColor { keyword = k };
    }
    public struct StyleBackground
    {
        public Background value; public StyleKeyword keyword;
        public StyleBackground(Texture2D v) { value = v; keyword = StyleKeyword.Undefined; }
        public StyleBackground(Background v) { value = v; keyword = StyleKeyword.Undefined; }
        public static implicit operator StyleBackground(Background v) => new StyleBackground(v);
        public static implicit operator StyleBackground(Texture2D v) => new StyleBackground(v);
        public static implicit operator StyleBackground(StyleKeyword k) => new StyleBackground { keyword = k };
    }
    public struct StyleRotate
    {
        public Rotate value;
        public StyleRotate(Rotate v) { value = v; }
        public static implicit operator StyleRotate(Rotate v) => new StyleRotate(v);
    }

    // The inline style of an element (Unity's IStyle interface, kept as a plain class here).
    public class IStyle
    {
        public StyleEnum<DisplayStyle> display;
        public StyleEnum<Visibility> visibility;
        public StyleEnum<Position> position;
        public StyleLength width, height, top, left, right, bottom, fontSize;
        public StyleLength paddingTop, paddingRight, paddingLeft, paddingBottom;
        public StyleLength marginTop, marginRight, marginLeft, marginBottom;
        public StyleColor color, backgroundColor, unityBackgroundImageTintColor;
        public StyleColor borderTopColor, borderRightColor, borderBottomColor, borderLeftColor;
        public StyleBackground backgroundImage;
        public StyleRotate rotate;
        public StyleFloat opacity, flexGrow;
        public StyleEnum<TextAnchor> unityTextAlign;
    }
    /// <summary>
    /// Reads the inline values back, so width and height are 0 unless set inline; Unity's
    /// resolvedStyle reports the computed layout.
    /// </summary>
    public class IResolvedStyle
    {
        readonly IStyle style;
        public IResolvedStyle(IStyle style) { this.style = style; }
        public float width => style.width.value.value;
        public float height => style.height.value.value;
        public DisplayStyle display => style.display.value;
    }
}
