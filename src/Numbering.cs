/// <summary>
/// Short amounts for the UI: 1234 gives "1.2K", 5600000 gives "5.6M".
/// </summary>
public static class Numbering
{
    static readonly string[] units = { "", "K", "M", "B", "T" };

    public static string Convert(long value)
    {
        double v = value;
        int unit = 0;
        // Divides by 1000 until the value is below 1000 or the unit reaches T; 1234 becomes 1.234
        // with unit 1.
        while (System.Math.Abs(v) >= 1000 && unit < units.Length - 1)
        {
            v /= 1000;
            unit++;
        }
        if (unit == 0)
        {
            return value.ToString();
        }
        // Truncates to one decimal rather than rounding, so 1999 gives "1.9K"; "0.#" drops a zero
        // decimal, and the invariant culture keeps the dot.
        return (System.Math.Floor(v * 10) / 10).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + units[unit];
    }
}
