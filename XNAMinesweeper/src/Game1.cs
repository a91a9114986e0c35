using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xframework2;
using XNAMinesweeper.GameScreens;


namespace XNAMinesweeper
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        GraphicsDeviceManager graphics;

        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            // Gamer services are added as a component, so they are updated every frame along with
            // the screen manager.
            this.Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // The button prompts and text positions on the screens are fixed pixel values laid out
            // for this 1280x720 back buffer.
            graphics.PreferredBackBufferWidth = ScreenDimensions.X;
            graphics.PreferredBackBufferHeight = ScreenDimensions.Y;

            // Applies the resolution before the managers and screens start, so that the sizes they
            // read afterwards match it.
            graphics.ApplyChanges();

            // The texture, font and audio managers are set up before the theme is loaded and
            // before any screen is created, because screens look up their assets through them.
            XTextureManager.Initialize(this);
            XFontManager.Initialize(this);
            XAudioEngine.Initialize(this);

            ThemeChanger.GetAllThemes();
            // LoadTheme needs the theme list that GetAllThemes builds just before it.
            ThemeChanger.LoadTheme("Soft");

            XScreenManager xScreenManager = new XScreenManager(this);

            // The splash screen is the first screen shown. It wraps a second splash screen.
            xScreenManager.addScreen(new ElteViaSplashScreen(new SplashScreen()));

            this.Components.Add(xScreenManager);

            this.Components.Add(new XStorageDeviceHandler(this));
            
            // base.Initialize initializes the components added above and then calls LoadContent.
            // The sounds and button textures below are therefore registered after the managers
            // already exist.
            base.Initialize();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            //SFX
            XAudioEngine.AddNewSoundEffect("Audio/FX/MenuMove", "MenuMove");
            XAudioEngine.AddNewSoundEffect("Audio/FX/StartGame", "StartGame");
            XAudioEngine.AddNewSoundEffect("Audio/FX/MenuAdvance", "MenuAdvance");
            XAudioEngine.AddNewSoundEffect("Audio/FX/Reveal", "Reveal");
            XAudioEngine.AddNewSoundEffect("Audio/FX/quanoRix", "quanoRix");
            XAudioEngine.AddNewSoundEffect("Audio/FX/CellMove", "CellMove");
            XAudioEngine.AddNewSoundEffect("Audio/FX/MenuBack", "MenuBack");
            XAudioEngine.AddNewSoundEffect("Audio/FX/Flag", "Flag");
            XAudioEngine.AddNewSoundEffect("Audio/FX/whooosh", "whooosh");
            XAudioEngine.AddNewSoundEffect("Audio/FX/Clapping", "Clapping");
            XAudioEngine.AddNewSoundEffect("Audio/FX/Boo", "Boo");
            XAudioEngine.AddNewSoundEffect("Audio/FX/asplode","Asplode");

            //Music
            XAudioEngine.AddMusicTrack("Audio/Music/Track1", "Track1");

            //Textures
            XTextureManager.AddTexture("Images/xboxControllerButtonA", "AButton", 1, 1);
            XTextureManager.AddTexture("Images/xboxControllerButtonB", "BButton", 1, 1);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            base.Draw(gameTime);
        }
    }
}
