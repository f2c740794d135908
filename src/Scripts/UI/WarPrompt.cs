/// <summary>The prompt that announces a declared war.</summary>
public class WarPrompt : MySingleton<WarPrompt>
{
}
