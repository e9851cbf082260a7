using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace MotoEngine.HighScores
{
    /// <summary>
    /// The local and global high score lists, and whose scores are being recorded.
    /// Local holds this machine's entries. Global is the board shared over Xbox LIVE; the exchange with
    /// other consoles is not rebuilt, so it holds what this machine contributes.
    /// Both are saved to a file in the user's data folder and loaded when the manager is created.
    /// </summary>
    public class HighscoreManager
    {
        #region Fields

        private readonly TopScoreList localList = new TopScoreList();
        private readonly TopScoreList globalList = new TopScoreList();
        private readonly string filePath;
        private string gamertag;

        #endregion

        #region Initialization

        /// <summary>
        /// Creates the manager and loads the saved high scores, if any. Scores are recorded for
        /// player one until Initialize says otherwise.
        /// </summary>
        public HighscoreManager()
        {
            // Create: the folder may not exist yet, and without it the path would come back empty.
            string dataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData,
                                                          Environment.SpecialFolderOption.Create);
            filePath = Path.Combine(dataFolder, "MotoJump", "highscores.xml");
            gamertag = StandInGamertag(PlayerIndex.One);
            Load();
        }

        /// <summary>
        /// Records the scores from now on for the gamer signed in at the player index; as nobody can
        /// sign in here, a plain name for that player ("Player 1") stands in for the gamertag.
        /// </summary>
        public void Initialize(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];
            gamertag = gamer != null ? gamer.Gamertag : StandInGamertag(playerIndex);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Records a score for the current gamertag on both lists and saves them.
        /// </summary>
        public void AddHighScore(int score, int feet)
        {
            localList.AddEntry(new TopScoreEntry(gamertag, score, feet));
            globalList.AddEntry(new TopScoreEntry(gamertag, score, feet));
            Save();
        }

        /// <summary>
        /// One page of the local list: an array of pageSize, null where there is no entry.
        /// </summary>
        public TopScoreEntry[] GetLocalHighscores(int pageSize, int pageIndex)
        {
            TopScoreEntry[] page = new TopScoreEntry[pageSize];
            localList.FillPage(page, pageIndex);
            return page;
        }

        /// <summary>
        /// One page of the global list: an array of pageSize, null where there is no entry.
        /// </summary>
        public TopScoreEntry[] GetGlobalHighscores(int pageSize, int pageIndex)
        {
            TopScoreEntry[] page = new TopScoreEntry[pageSize];
            globalList.FillPage(page, pageIndex);
            return page;
        }

        /// <summary>
        /// The page of the global list that holds the current gamertag's best entry (the first page if it
        /// has none); sets TopScoreList.indexOfGamerTagGlobal to that entry's rank (-1 if none).
        /// </summary>
        public TopScoreEntry[] GetGlobalHighscoresPageWithGamertag(int pageSize)
        {
            TopScoreList.indexOfGamerTagGlobal = globalList.IndexOfGamertag(gamertag);
            int pageIndex = Math.Max(TopScoreList.indexOfGamerTagGlobal, 0) / pageSize;
            return GetGlobalHighscores(pageSize, pageIndex);
        }

        /// <summary>
        /// The number of entries: list 0 is the local list, 1 the global one.
        /// </summary>
        public int GetCount(int list)
        {
            return list == 0 ? localList.Count : globalList.Count;
        }

        #endregion

        #region Private Methods

        private static string StandInGamertag(PlayerIndex playerIndex)
        {
            return "Player " + ((int)playerIndex + 1);
        }

        /// <summary>
        /// Reads the saved lists, if the file exists.
        /// </summary>
        private void Load()
        {
            if (!File.Exists(filePath))
                return;

            XElement root = XDocument.Load(filePath).Root;
            ReadList(root.Element("Local"), localList);
            ReadList(root.Element("Global"), globalList);
        }

        private static void ReadList(XElement element, TopScoreList list)
        {
            if (element == null)
                return;

            foreach (XElement entry in element.Elements("Entry"))
            {
                list.AddEntry(new TopScoreEntry((string)entry.Attribute("Gamertag"),
                                                (int)entry.Attribute("Score"),
                                                (int)entry.Attribute("Feet")));
            }
        }

        /// <summary>
        /// Writes both lists to the file, creating its folder when missing.
        /// </summary>
        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));

            XDocument document = new XDocument(
                new XElement("Highscores",
                    WriteList("Local", localList),
                    WriteList("Global", globalList)));
            document.Save(filePath);
        }

        private static XElement WriteList(string name, TopScoreList list)
        {
            return new XElement(name,
                list.Entries.Select(e => new XElement("Entry",
                    new XAttribute("Gamertag", e.Gamertag),
                    new XAttribute("Score", e.Score),
                    new XAttribute("Feet", e.Feet))));
        }

        #endregion
    }
}
