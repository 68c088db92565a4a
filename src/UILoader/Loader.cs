/*
 * Loads a PNG by name from Resources/GameUI on disk into a sprite at 100 pixels per unit; a
 * missing folder or file gives null.
 */
using UnityEngine;
using System.IO;

namespace UILoader
{
    public static class Loader
    {
        private static string path = Application.dataPath + "/Resources/GameUI";

        public static Sprite Load(string name)
        {
            //Check directory
            if (!Directory.Exists(path))
                return null;

            Texture2D texture = GetTexture(name);

            if (texture == null)
                return null;

            //Create sprite
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        }

        public static Texture2D GetTexture(string name)
        {
            //Define file name
            string file = path + "/" + name + ".png";

            // Example: the name play reads <dataPath>/Resources/GameUI/play.png.
            if (File.Exists(file))
            {
                // LoadImage replaces this placeholder size with the PNG's own size.
                Texture2D texture = new Texture2D(100, 100);

                //Load file
                byte[] filedata = File.ReadAllBytes(file);

                texture.LoadImage(filedata);

                return texture;
            }

            return null;
        }
    }
}
