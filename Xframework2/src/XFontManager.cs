/*
 * Keeps a static registry that maps string IDs to XFont objects loaded through its own
 * ContentManager. Initialize must run first: it creates the manager rooted at "Content" and
 * registers a fallback font under "ERRORFONTNOTFOUND". GetXFont returns that fallback for any
 * unknown ID, and DeleteFont refuses to remove it. AddFont replaces an existing entry with the
 * same ID and returns the registered object.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Xframework2
{
    public static class XFontManager
    {
        static Dictionary<string, XFont> fonts = new Dictionary<string, XFont>();
        private static ContentManager content;
        private static bool initialized=false;

        public static void Initialize(Microsoft.Xna.Framework.Game game)
        {
            content = new ContentManager(game.Services);
            content.RootDirectory = ("Content");
            // A second call to Initialize without Deinitialize throws ArgumentException, because
            // Dictionary.Add rejects the duplicate fallback key.
            fonts.Add("ERRORFONTNOTFOUND", new XFont(content.Load<SpriteFont>("Fonts//StandardFont")));
            initialized = true;
        }

        public static void Deinitialize()
        {
            // Clearing also removes the fallback entry, so GetXFont throws KeyNotFoundException
            // until Initialize runs again.
            KillAllFonts();
            initialized = false;
            content.Dispose();
            content = null;
        }

        static void KillAllFonts()
        {
            fonts.Clear();
        }
        #region object management
        public static void DeleteFont(string fontID)
        {
            if(fontID!="ERRORFONTNOTFOUND")
            {
                if (DoesFontExist(fontID))
                {
                    fonts.Remove(fontID);
                }
            }
        }

        static bool DoesFontExist(string fontID)
        {
            return fonts.ContainsKey(fontID);
        }

        static bool DoesFontExist(XFont font)
        {
            return fonts.ContainsValue(font);
        }

        public static XFont GetXFont(string fontID)
        {
            if (!DoesFontExist(fontID))
            {
                return fonts["ERRORFONTNOTFOUND"];
            }
            else
            {
                return fonts[fontID];
            }
        }

        public static XFont AddFont(string contentName, string fontID)
        {
            // The old entry is removed first because Dictionary.Add below would throw on an
            // existing key.
            if (DoesFontExist(fontID))
            {
                DeleteFont(fontID);
            }

            XFont obj = new XFont(content.Load<SpriteFont>(contentName));

            if (obj!=null)
            {
                fonts.Add(fontID, obj);
            }

            return GetXFont(fontID);
        }

        #endregion
    }
}
