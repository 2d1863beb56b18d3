/// <summary>
/// Lets an int format itself through StringUtls.toCorrectedThousands as an extension method.
/// </summary>
public static class IntExtensions
{
    public static string toCorrectedThousands(this int value)
    {
        return StringUtls.toCorrectedThousands(value);
    }
}
