/// <summary>
/// Lists the ball kinds used as keys for saved ball progress, along with a separate set of weight
/// classes.
/// </summary>
public class BallType
{
    public enum Type
    {
        SIZER,
        NEIGHBOUR,
        SEPARATOR,
        PAIRED,
        TRIPPLE,
        PERFORATOR,
        HUNTER,
        LAZERVERT,
        LAZERHOR,
        RANDOM,
        SIZERXL,
        SIZERL,
        SIZERS,
        SIZEXS,
        STANDART,
    }

    public enum Class
    {
        EXTRALIGHT,
        LITE,
        MEDIUM,
        HEAVY,
        COSMIC
    }
}
