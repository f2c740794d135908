// Stand-in for the Discord Game SDK: the client object the game keeps; no Discord connection here.
namespace Discord
{
    public class Discord { }
}
