namespace Challenges
{
    /// <summary>
    /// A challenge, sent with "on_challenge_completed" when the player completes it.
    /// </summary>
    public class Challenge
    {
        public string Name;
    }
}
