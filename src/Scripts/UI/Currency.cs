/// <summary>How sums of gold are written.</summary>
public class Currency
{
    public static readonly Currency instance = new Currency();

    public string symbol = "$";

    public string SymbolPrefix(string amount) => symbol + amount;
}
