/*
 * Registers a named theme's textures and fonts under fixed keys such as HiddenTile, Cursor and
 * StandardFont, which the rest of the game looks up. The first LoadTheme call also starts a
 * background thread. That thread records each subdirectory of Content/Themes in a shared list,
 * preloads that theme's image files and registers its preview image.
 */
using System;
using System.Collections.Generic;
using Xframework2;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace XNAMinesweeper
{
    class ThemeChanger
    {
        /// <summary>
        /// Loads the selected theme into the current content manager
        /// </summary>
        /// <param name="themeName">The theme name, - a directoy in Themes/</param>
        public static void LoadTheme(string themeName)
        {
            currentTheme = themeName;
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/HiddenTile", "HiddenTile", 1, 1);
            // This is the only tile registered with 10 frames. The board selects a frame by
            // offsetting the source rectangle by the cell's value times the cell width.
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/RevealedTile", "RevealedTile", 1, 10);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Background", "Background", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Hud", "Hud", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Cursor", "Cursor", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Flag", "Flag", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Mine", "Mine", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Questionmark", "Questionmark", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/LoseScreenBackground", "YouLose", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/WinScreenBackground", "YouWin", 1, 1);
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/MenuScreenBackground", "MenuBG", 1, 1);
            // The 2 by 2 split matches the particle system, which picks a random 32-pixel frame by
            // column and row.
            XTextureManager.AddTexture("Themes/" + themeName + "/Images/Particles", "Particle", 2, 2);

            XFontManager.AddFont("Themes/" + themeName + "/Fonts/StandardFont", "StandardFont");
            XFontManager.AddFont("Themes/" + themeName + "/Fonts/HudFont", "HudFont");

            // The flag makes preloading start only once per process, even though every theme
            // change calls LoadTheme.
            if (!initialized)
            {
                var preLoader = new Thread(new ThreadStart(preLoadAllThemes));
                preLoader.Start();
                initialized = true;
            }
        }

        static void preLoadAllThemes()
        {
            // TitleLocation is the game's install folder, and every subdirectory here counts as a
            // theme.
            var dir = new DirectoryInfo(StorageContainer.TitleLocation + "/Content/Themes");
            foreach(var theme in dir.GetDirectories())
            {
                allThemes.Add(theme.Name);
                loadThemeIntoContentManager(theme.Name);
                XTextureManager.AddTexture("Themes/" + theme.Name + "/Images/Preview", theme.Name + "Preview", 1, 1);
            }
        }
       
        static void loadThemeIntoContentManager(string themeName)
        {
            var imageDir = new DirectoryInfo(StorageContainer.TitleLocation + "/Content/Themes/" + themeName + "/Images");
            foreach (FileInfo file in imageDir.GetFiles())
            {
                // Keeps only the text before the first dot, so a file named HiddenTile.xnb yields
                // the asset path without its extension.
                string[] split = file.Name.Split('.');
                XTextureManager.PreLoadTexture("Themes/" + themeName + "/Images/" + split[0]);
            }
        }

        public static List<string> GetAllThemes()
        {
            // Returns the same list object that the preload thread appends to, not a copy.
            return allThemes;
        }

        public static string CurrentTheme {  get { return currentTheme; } }

        static bool initialized = false;
        static string currentTheme;
        static List<string> allThemes = new List<string>();
    }
}
