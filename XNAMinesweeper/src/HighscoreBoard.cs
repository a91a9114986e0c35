/*
 * Keeps a ten-entry fastest-time table per difficulty, where a lower time ranks higher. The table
 * is saved in the storage container "XNAMinesweeper" under a file named by the difficulty, two
 * lines per entry: name, then time in invariant culture. The constructor loads it, creating the
 * file first if missing, and AddHighScore rewrites the whole file after every insertion. Nothing
 * is read or written when no storage device is set.
 */
using System.Collections.Generic;
using Xframework2;

using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using System.Globalization;

namespace XNAMinesweeper
{
    /// <summary>
    /// Holds a name and time that cannot change after construction.
    /// </summary>
    public struct HighScore
    {
        private string name;
        public string Name { get { return name; } }
        private float time;
        public float Time { get { return time; } }

        public HighScore(string name, float time)
        {
            this.name = name;
            this.time = time;
        }
    }

    class HighScoreBoard
    {
        private HighScore[] highScores = new HighScore[10];
        private string difficulty;

        public HighScoreBoard(string difficulty)
        {
            this.difficulty = difficulty;
            loadFile();
        }

        private void loadFile()
        {
            bool gotFile = false;

            if (XStorageDeviceHandler.Device != null)
            {
                StorageContainer container = XStorageDeviceHandler.Device.OpenContainer("XNAMinesweeper");
                
                string filename = Path.Combine(container.Path, difficulty);
                try
                {
                    // Opening and closing only checks that the file exists.
                    FileStream fs = File.Open(filename, FileMode.Open);
                    fs.Close();
                }
                catch (System.IO.FileNotFoundException)
                {
                    // Blank names with time 1000000 fill a new table, so any real time beats them
                    // and display stops at the first blank.
                    for (int i = 0; i < 10; i++)
                        highScores[i] = new HighScore("", 1000000.0f);
                    // The container is disposed before saveFile, which opens its own, and is
                    // reopened below for the read.
                    container.Dispose();
                    saveFile();
                }

                if (container.IsDisposed)
                    container = XStorageDeviceHandler.Device.OpenContainer("XNAMinesweeper");

                filename = Path.Combine(container.Path, difficulty);

                do
                {
                    using (StreamReader reader = new StreamReader(filename))
                    {
                        for (int i = 0; i < 10; i++)
                            highScores[i] = new HighScore(reader.ReadLine(), float.Parse(reader.ReadLine(), CultureInfo.InvariantCulture));

                        gotFile = true;
                    }

                } while (!gotFile);
                

                

                container.Dispose();
            }

        }

        private void saveFile()
        {
            if (XStorageDeviceHandler.Device != null)
            {
                StorageContainer container = XStorageDeviceHandler.Device.OpenContainer("XNAMinesweeper");

                string filename = Path.Combine(container.Path, difficulty);

                using (StreamWriter writer = new StreamWriter(filename))
                {
                    for (int i = 0; i < 10; i++)
                    {
                        writer.WriteLine(highScores[i].Name);
                        writer.WriteLine(highScores[i].Time.ToString(CultureInfo.InvariantCulture));
                    }
                }

                container.Dispose();
            }

        }

        public int AddHighScore(string name, float time)
        {
            // Times equal to or slower than the tenth entry are rejected with -1 without touching
            // the file.
            if (time < highScores[9].Time)
            {
                for (int i = 0; i < 10; i++)
                {
                    // The first slot with a slower time is the insertion point, so a tie ranks
                    // after the existing entry.
                    if (time < highScores[i].Time)
                    {
                        //move other high scores down
                        for (int j = 9; j >= i; j--)
                        {
                            // Stops at j 0 so inserting at the top never reads index -1.
                            if (j > 0)
                                highScores[j] = highScores[j - 1];
                        }

                        highScores[i] = new HighScore(name, time);
                        
                        saveFile();
                        return i;
                        
                    }

                }

            }
            return -1;
        }

        /// <summary>
        /// Returns a list of highscores with no blank rows(for displaying)
        /// </summary>
        public List<HighScore> GetHighscoresForDisplay()
        {
            List<HighScore> list = new List<HighScore>();

            for (int i = 0; i < 10; i++)
            {
                // Blank names sit after all real entries because of their placeholder time, so the
                // loop can stop at the first one.
                if (highScores[i].Name != "")
                    list.Add(highScores[i]);
                else
                    break;
            }

            return list;

        }

    }
}
