/*
 * Fills the grid of Level tiles for one page. Init gathers every Level child and wires the pick
 * callback to each. Show hides all tiles, then for each named entry shows the tile at the same
 * index with an image chosen by that art's state in the profile.
 */
using Game;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class Levels : MonoBehaviour
    {
        Level[] levels = new Level[12];
        private Profile profile;

        public void Init(Level.ChooseLevel choose, Profile profile)
        {
            this.profile = profile;
            // Inactive children are included, so tiles that are currently hidden are found too.
            levels = GetComponentsInChildren<Level>(true);
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].Init(choose);
            }
        }

        /// <summary>
        /// The array must not have more entries than there are Level children, because entry i
        /// drives tile i; null or empty entries leave their tile hidden.
        /// </summary>
        public void Show(string[] levels, string category)
        {
            Hide();
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i] != null)
                {
                    if (levels[i].Length > 0)
                    {
                        this.levels[i].gameObject.SetActive(true);
                        // With no profile or no matching art, none of the state branches runs and
                        // the tile is made visible without ShowImage.
                        Art art = profile != null ? profile.ReturnArt(levels[i], category) : null;
                        if (art != null)
                        {
                            if (art.State.Equals(ArtState.NotStarted))
                            {
                                // Not-started art shows the source picture.
                                Sprite s = Loader.Parser.GetSprite(null, false, art.Category, art.Name);
                                this.levels[i].ShowImage(s, levels[i], false);
                                continue;
                            }
                        }
                        if (art != null)
                        {
                            // In-progress art shows the player's saved picture, falling back to
                            // the source picture when none loads.
                            if (art.State.Equals(ArtState.InProgress))
                            {
                                Sprite s = Loader.Parser.GetSprite(profile.Name, true, art.Category, art.Name);
                                if (s == null)
                                {
                                    s = Loader.Parser.GetSprite(null, false, art.Category, art.Name);
                                }
                                this.levels[i].ShowImage(s, levels[i], false);
                                continue;
                            }
                        }

                        if (art != null)
                        {
                            // Locked art shows the lock icon and its tile stops reacting;
                            // NotAvailable follows ShowImage because ShowImage re-enables the
                            // button.
                            if (art.State.Equals(ArtState.NotAvailable))
                            {
                                Sprite s = Resources.Load<Sprite>($"Images/Level Lock Icon");
                                this.levels[i].ShowImage(s, levels[i], false);
                                this.levels[i].NotAvailable();
                                continue;
                            }
                        }
                        if (art != null)
                        {
                            // Finished art shows the source picture with the done mark.
                            if (art.State.Equals(ArtState.Done))
                            {
                                Sprite s = Loader.Parser.GetSprite(null, false, art.Category, art.Name);
                                this.levels[i].ShowImage(s, levels[i], true);
                                continue;
                            }
                        }
                        if (art != null)
                        {
                            // Restarted art shows the saved picture, or the source if none loads,
                            // with the done mark.
                            if (art.State.Equals(ArtState.Restart))
                            {
                                Sprite s = Loader.Parser.GetSprite(profile.Name, true, art.Category, art.Name);
                                if (s == null)
                                {
                                    s = Loader.Parser.GetSprite(null, false, art.Category, art.Name);
                                }
                                this.levels[i].ShowImage(s, levels[i], true);
                            }
                        }

                    }
                }


            }
        }
        private void Hide()
        {
            for (int i = 0; i < levels.Length; i++)
            {
                levels[i].gameObject.SetActive(false);
            }
        }
    }
}
