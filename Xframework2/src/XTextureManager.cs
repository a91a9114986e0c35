/*
 * Keeps a static registry of XTexture2D objects keyed by string ID and loaded through its own
 * ContentManager rooted at "Content". Initialize must run before any other call; it registers a 1
 * by 1 fallback under "ERRORTEXTURENOTFOUND". Both getters return that fallback for unknown IDs,
 * and DeleteTexture will not remove it. AddTexture replaces any entry with the same ID.
 * Deinitialize disposes every registered texture and then the content manager, after which the
 * fallback is gone until Initialize runs again.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Xframework2
{
    public static class XTextureManager
    {
        static Dictionary<string, XTexture2D> textures = new Dictionary<string, XTexture2D>();
        private static ContentManager content;
        private static bool initialized = false;

        public static void Initialize(Microsoft.Xna.Framework.Game game)
        {
            content = new ContentManager(game.Services);
            content.RootDirectory = ("Content");
            textures.Add("ERRORTEXTURENOTFOUND", new XTexture2D(content.Load<Texture2D>("Images//Error"), "ERRORTEXTURENOTFOUND",1,1));
            initialized = true;
        }

        public static void Deinitialize()
        {
            KillAllTextures();
            initialized = false;
            content.Dispose();
            content = null;
        }

        #region object management

        public static void PreLoadTexture(string texturePath)
        {
            // The asset is loaded into the content manager's cache without being registered. A
            // later AddTexture for the same asset name gets the cached instance.
            content.Load<Texture2D>(texturePath);
        }

        public static XTexture2D AddTexture(string contentName,string texId,int rows, int cols)
        {
            if (DoesTextureExist(texId))
            {
                // The old entry is dropped first because Dictionary.Add below would throw on an
                // existing key.
                DeleteTexture(texId);
            }

            XTexture2D obj = new XTexture2D(content.Load<Texture2D>(contentName),texId,rows,cols);
            if (obj.Tex == null)
            {
                return null;
            }

            textures.Add(texId,obj);
            return GetXTex2d(texId);
        }

        public static XTexture2D GetXTex2d(string texId)
        {
            if (textures.ContainsKey(texId) == false)
            {
                // An unknown ID returns the fallback texture instead of throwing, so a missing
                // texture shows up on screen rather than crashing.
                return textures["ERRORTEXTURENOTFOUND"];
            }
            return textures[texId];
        }

        public static Texture2D GetTex2d(string texId)
        {
            if (textures.ContainsKey(texId) == false)
            {
                return textures["ERRORTEXTURENOTFOUND"].Tex;
            }
            return textures[texId].Tex;
        }

        public static bool DoesTextureExist(string texID)
        {
            return textures.ContainsKey(texID);
        }

        public static bool DoesTextureExist(XTexture2D tex)
        {
            return textures.ContainsValue(tex);
        }

        static void KillAllTextures()
        {
            foreach (var item in textures)
            {
                // Each texture is disposed here, before Deinitialize disposes the content manager
                // that loaded it.
                item.Value.Tex.Dispose();
            }

            textures.Clear();
        }

        public static void DeleteTexture(string texId)
        {
            if(texId != "ERRORTEXTURENOTFOUND")
            {
                if (textures.ContainsKey(texId))
                {
                    // Removing an entry does not dispose its texture; the texture stays loaded in
                    // the content manager until Deinitialize.
                    textures.Remove(texId);
                }
            }
        }

        #endregion
    }
}
