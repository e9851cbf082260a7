using System.Collections.Generic;

namespace MotoEngine.HighScores
{
    /// <summary>
    /// A high score list, sorted best first: higher score, then more feet; among equal entries the
    /// older one ranks first. Handed out in pages.
    /// </summary>
    public class TopScoreList
    {
        #region Fields

        /// <summary>
        /// The rank (0-based) of the current gamertag's best entry on the global list, set by
        /// HighscoreManager.GetGlobalHighscoresPageWithGamertag; -1 when the gamertag has no entry.
        /// </summary>
        public static int indexOfGamerTagGlobal;

        private readonly List<TopScoreEntry> entries = new List<TopScoreEntry>();

        #endregion

        #region Properties

        /// <summary>
        /// The number of entries.
        /// </summary>
        public int Count
        {
            get { return entries.Count; }
        }

        /// <summary>
        /// The entries, best first.
        /// </summary>
        public IEnumerable<TopScoreEntry> Entries
        {
            get { return entries; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Inserts an entry at its rank: after every entry that is better or as good.
        /// </summary>
        public void AddEntry(TopScoreEntry entry)
        {
            int index = 0;
            while (index < entries.Count && !IsBetter(entry, entries[index]))
                index++;
            entries.Insert(index, entry);
        }

        /// <summary>
        /// Fills the page (its length is the page size) with the entries of page pageIndex; slots past
        /// the end of the list are set to null.
        /// </summary>
        public void FillPage(TopScoreEntry[] page, int pageIndex)
        {
            int first = pageIndex * page.Length;
            for (int i = 0; i < page.Length; i++)
            {
                int index = first + i;
                page[i] = index >= 0 && index < entries.Count ? entries[index] : null;
            }
        }

        /// <summary>
        /// The rank (0-based) of the gamertag's best entry, or -1 if it has none.
        /// </summary>
        public int IndexOfGamertag(string gamertag)
        {
            return entries.FindIndex(e => e.Gamertag == gamertag);
        }

        #endregion

        #region Private Methods

        private static bool IsBetter(TopScoreEntry a, TopScoreEntry b)
        {
            if (a.Score != b.Score)
                return a.Score > b.Score;
            return a.Feet > b.Feet;
        }

        #endregion
    }
}
