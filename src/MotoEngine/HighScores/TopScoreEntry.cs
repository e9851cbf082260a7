namespace MotoEngine.HighScores
{
    /// <summary>
    /// One high score: who, how many points, how far.
    /// </summary>
    public class TopScoreEntry
    {
        /// <summary>
        /// Creates an entry.
        /// </summary>
        public TopScoreEntry(string gamertag, int score, int feet)
        {
            Gamertag = gamertag;
            Score = score;
            Feet = feet;
        }

        /// <summary>
        /// The gamer who made the score.
        /// </summary>
        public string Gamertag { get; private set; }

        /// <summary>
        /// The points.
        /// </summary>
        public int Score { get; private set; }

        /// <summary>
        /// The feet jumped.
        /// </summary>
        public int Feet { get; private set; }
    }
}
