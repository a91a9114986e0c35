/*
 * Lets the player choose the width, height and mine count of a custom board before starting a
 * game. The three numeric entries start at 10. Width and height are limited to 1 to 500, and the
 * mine count has only a lower limit of 1. Each Update first keeps the mine count below the board
 * area and then runs the base menu logic. "Play Game" exits this screen and opens a MainGameScreen
 * built from the three current values. "Back" and a menu exit both return to GameDifficultyMenu.
 */
#region Using statements
using System;
using Xframework2;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace XNAMinesweeper.GameScreens
{
    class CustomGameCreatorScreen : XMenuScreen
    {
        NumberMenuItem widthOption;
        NumberMenuItem heightOption;
        NumberMenuItem mineOption;

        public CustomGameCreatorScreen()
            : base(false)
        {
            // The entries go down the centre column in 40-pixel steps (300, 340, 380, 420). "Back"
            // sits 60 pixels below "Play Game".
            widthOption = new NumberMenuItem("Width", 10);
            widthOption.SetBottomLimit(1);
            widthOption.SetTopLimit(500);
            widthOption.Position = new Vector2(ScreenDimensions.X/2,300);
            menuEntries.Add(widthOption);

            heightOption = new NumberMenuItem("Height", 10);
            heightOption.SetBottomLimit(1);
            heightOption.SetTopLimit(500);
            heightOption.Position = new Vector2(ScreenDimensions.X/2, 340);
            menuEntries.Add(heightOption);

            // No upper limit is set for mines here. The only ceiling is the board-area check in
            // Update.
            mineOption = new NumberMenuItem("Mines", 10);
            mineOption.SetBottomLimit(1);
            mineOption.Position = new Vector2(ScreenDimensions.X/2, 380);
            menuEntries.Add(mineOption);

            MenuChoice play = new MenuChoice("Play Game");
            play.Selected += new EventHandler<EventArgs>(PlayGame);
            play.Position = new Vector2(ScreenDimensions.X/2, 420);
            menuEntries.Add(play);

            MenuChoice back = new MenuChoice("Back");
            back.Selected += new EventHandler<EventArgs>(Back);
            back.Position = new Vector2(ScreenDimensions.X/2, 480);
            menuEntries.Add(back);

        }

        /// <summary>
        /// Width times height is an int product. At the 500 by 500 limits it is 250000, so the
        /// largest mine count allowed there is 249998.
        /// </summary>
        public override void Update(float dT)
        {
            // Keeps at least two cells free of mines. With a 3 by 3 board (9 cells), any mine
            // count of 8 or more is cut back to 7. The bottom limit of 1 still holds on boards of
            // one or two cells.
            if (mineOption.Value >= heightOption.Value * widthOption.Value - 1)
            {
                mineOption.Value = Math.Max(1, heightOption.Value * widthOption.Value - 2);
            }
            base.Update(dT);
        }

        /// <summary>
        /// Draws in two sprite batches. The first ends before base.Draw draws the menu entries, and
        /// the second begins afterwards, so the HUD and the button hints are drawn over the
        /// entries.
        /// </summary>
        public override void Draw(SpriteBatch batch, XPrimitiveBatch primitiveBatch)
        {
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Background"), Vector2.Zero, Color.White);

            XTexture2D menuBG = XTextureManager.GetXTex2d("MenuBG");
            batch.Draw(menuBG.Tex, new Vector2(ScreenDimensions.X / 2, ScreenDimensions.Y / 2), null, Color.White, 0f, new Vector2(menuBG.FrameWidth, menuBG.FrameHeight) * 0.5f, 1f, SpriteEffects.None, 0f);
            XFontManager.GetXFont("StandardFont").Print(batch,"Custom game" ,new Vector2(ScreenDimensions.X/2,200), Color.Black,0f,1.5f);
            batch.End();

            base.Draw(batch, primitiveBatch);
            batch.Begin(SpriteBlendMode.AlphaBlend);
            batch.Draw(XTextureManager.GetTex2d("Hud"), Vector2.Zero, Color.White);

            // The "Accept" hint appears only when the highlighted entry is not a number item,
            // which here means "Play Game" or "Back".
            if (!(menuEntries[selectedEntry] is NumberMenuItem))
            {
                batch.Draw(XTextureManager.GetTex2d("AButton"), new Vector2(120,600),null,Color.White,0f,new Vector2(20,20),1f,SpriteEffects.None,0f);
                XFontManager.GetXFont("StandardFont").Print(batch, "Accept", new Vector2(150, 600), Color.Black, 0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f);
            }

            batch.Draw(XTextureManager.GetTex2d("BButton"), new Vector2(120, 640), null, Color.White, 0f, new Vector2(20, 20), 1f, SpriteEffects.None, 0f);
            XFontManager.GetXFont("StandardFont").Print(batch, "Back", new Vector2(150, 640), Color.Black, 0f, new Vector2(0, XFontManager.GetXFont("StandardFont").Measure("a").Y / 2), 0.75f);

            batch.End();
        }

        /// <summary>
        /// Passes the width, height and mine values as they stand after the most recent clamp in
        /// Update, with "Custom" as the fourth argument.
        /// </summary>
        public void PlayGame(object sender, EventArgs e)
        {
            this.ExitScreen();
            screenManager.addScreen(new MainGameScreen(widthOption.Value, heightOption.Value, mineOption.Value, "Custom"));
        }

        public void Back(object sender, EventArgs e)
        {
            this.ExitScreen();
            screenManager.addScreen(new GameDifficultyMenu());
        }

        /// <summary>
        /// Does the same as the "Back" choice: it exits this screen and returns to the difficulty
        /// menu.
        /// </summary>
        protected override void OnMenuExit()
        {
            this.ExitScreen();
            screenManager.addScreen(new GameDifficultyMenu());
        }
    }
}
