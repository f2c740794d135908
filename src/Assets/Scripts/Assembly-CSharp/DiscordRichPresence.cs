/// <summary>
/// Persistent singleton holding a Discord client id and a Discord SDK instance.
/// </summary>
public class DiscordRichPresence : MySingletonPersistent<DiscordRichPresence>
{
	public long clientId;

	public Discord.Discord discord;
}
