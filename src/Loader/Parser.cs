/*
 * Builds and refreshes a profile's art list from the folders under Resources/Art, where each
 * subfolder is a category and each PNG in it a level. GetCategories and GetLevels give the sorted
 * names. SetProfile fills a profile from them, while CheckAndUpdate matches an existing profile
 * against them: it adds new arts, unlocks each category's first art and relinks NextArt in folder
 * order. GetSprite loads one art's PNG as a sprite, either the player's copy or the shipped one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Game;
using System.IO;

namespace Loader
{
    public static class Parser
    {
        public static List<string> GetCategories()
        {
            // Only direct subfolders count; a missing Art folder makes GetDirectories throw rather
            // than return an empty array.
            DirectoryInfo[] directories = (new DirectoryInfo(Application.dataPath + "/Resources/Art")).GetDirectories();

            List<string> categories = new List<string>();

            for (int i = 0; i < directories.Length; i++)
                categories.Add(directories[i].Name);

            // Windows lists folders in name order; elsewhere the order is not set.
            categories.Sort(string.CompareOrdinal);

            return categories;
        }

        /// <summary>
        /// isCurrent picks the per-profile copy under persistentDataPath/Arts/&lt;profile&gt;;
        /// otherwise it picks the shipped file, where profile is not used. A missing file gives
        /// null.
        /// </summary>
        public static Sprite GetSprite(string profile, bool isCurrent, string category, string name)
        {
            string path = "";

            if (isCurrent)
                path = String.Format("{0}/Arts/{1}/{2}/{3}.png", Application.persistentDataPath, profile, category, name);
            else
                path = String.Format("{0}/Resources/Art/{1}/{2}.png", Application.dataPath, category, name);

            //Check file
            if (File.Exists(path))
            {
                // The 100 by 100 size is a placeholder: LoadImage resizes the texture to the PNG's
                // own size.
                Texture2D level = new Texture2D(100, 100);

                //Load file
                byte[] filedata = File.ReadAllBytes(path);
                level.LoadImage(filedata);

                if (level == null)
                    return null;

                //Create sprite
                return Sprite.Create(level, new Rect(0, 0, level.width, level.height), new Vector2(0.5f, 0.5f), 1, 1, SpriteMeshType.FullRect);
            }

            return null;
        }

        /// <summary>
        /// Reads the folder on disk when it exists, else falls back to Resources.LoadAll; the disk
        /// branch returns an empty list when there are no PNGs, while the Resources branch returns
        /// null.
        /// </summary>
        public static List<string> GetLevels(string path)
        {
            List<string> levels = new List<string>();

            if (Directory.Exists(Application.dataPath + "/Resources/" + path))
            {
                // The search is recursive, so PNGs in nested folders join the same category.
                FileInfo[] filepaths = new DirectoryInfo(Application.dataPath + "/Resources/" + path).GetFiles("*.png", SearchOption.AllDirectories);
                Array.Sort(filepaths, new Comparer());

                // Each name keeps only the text before its first dot, so cat.v2.png becomes cat.
                for (int i = 0; i < filepaths.Length; i++)
                    levels.Add(filepaths[i].Name.Split('.')[0]);
            }
            else
            {
                Texture2D[] files = Resources.LoadAll<Texture2D>(path);

                if (files.Length == 0)
                    return null;

                Array.Sort(files, new Comparer());

                for (int i = 0; i < files.Length; i++)
                    levels.Add(files[i].name);
            }

            return levels;
        }

        /// <summary>
        /// Arts are appended, category by category and level by level, to what the profile already
        /// holds; Initiated is set even when no art was found.
        /// </summary>
        public static void SetProfile(Profile profile)
        {
            var categories = GetCategories();

            if (categories != null)
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    var levels = GetLevels("Art/" + categories[i]);

                    if (levels != null)
                    {
                        for (int j = 0; j < levels.Count; j++)
                        {
                            Art art = new Art(categories[i], levels[j]);
                            profile.Arts.Add(art);

                            // The first level of each category starts unlocked; the rest keep the
                            // state the Art constructor gives.
                            if (j == 0)
                                art.State = ArtState.NotStarted;

                            // Links the previous art to this one only when both share a category,
                            // so chains never cross categories: for a and b in one category and c
                            // in the next, a points to b and b gets no link.
                            if (profile.Arts.Count > 1)
                                if (profile.Arts[profile.Arts.Count - 2].Category.Equals(art.Category))
                                    profile.Arts[profile.Arts.Count - 2].NextArt = art;
                        }
                    }
                }
            }


            profile.Initiated = true;
        }

        /// <summary>
        /// Saved arts keep their state unless they are a locked first level; only missing levels,
        /// first-level locks and NextArt links change.
        /// </summary>
        public static void CheckAndUpdate(Profile profile)
        {
            var categories = GetCategories();

            if (categories != null)
            {
                for (int i = 0; i < categories.Count; i++)
                {
                    var levels = GetLevels("Art/" + categories[i]);

                    if (levels != null)
                    {
                        // Example: folder levels a, b, c with b missing from the profile: b is
                        // appended, then a links to b and b to c, and c as the last level gets
                        // NextArt null.
                        for (int j = 0; j < levels.Count; j++)
                        {
                            //Check if profile has current art
                            if (profile.Contains(categories[i], levels[j]))
                            {
                                //True
                                if (j != levels.Count - 1)
                                {
                                    Art art = profile.ReturnArt(levels[j], categories[i]);

                                    // A first level that is still locked is unlocked, so a
                                    // category can always be started.
                                    if (j == 0)
                                    {
                                        if (art.State.Equals(ArtState.NotAvailable))
                                            art.State = ArtState.NotStarted;
                                    }
                                }
                                else
                                {
                                    profile.ReturnArt(levels[j], categories[i]).NextArt = null;
                                    // A category's only art is its first one as well.
                                    if (j == 0 && profile.ReturnArt(levels[j], categories[i]).State.Equals(ArtState.NotAvailable))
                                        profile.ReturnArt(levels[j], categories[i]).State = ArtState.NotStarted;
                                }
                            }
                            else
                            {
                                //No
                                Art art = new Art(categories[i], levels[j]);

                                // Levels present in the folder but not in the profile are
                                // appended, unlocked only when first.
                                profile.Arts.Add(art);

                                if (j == 0)
                                    art.State = ArtState.NotStarted;

                                profile.CheckArtState(art);
                            }

                            // Linked in the folder's order, whatever order the profile saved them in.
                            if (j > 0)
                                profile.ReturnArt(levels[j - 1], categories[i]).NextArt = profile.ReturnArt(levels[j], categories[i]);
                        }
                    }
                }
            }
        }
    }
}
