/*
 * Stores one player's settings, tutorial and setup flags, picture list and current selection. The
 * unlock rules walk the picture list in order within each category. CurrentDone unlocks a finished
 * picture's NextArt, and SetNext links a picture behind the last other one of its category.
 * CheckArtState unlocks a picture whose predecessor is finished.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    [System.Serializable]
    public class Profile
    {
        /// <summary>
        /// Fields without SerializeField are skipped by Unity serialization; GameData.Load restores
        /// them from saved data.
        /// </summary>
        private float musicVolume;
        private float effectsVolume;
        [SerializeField]
        private bool fullScreen;
        private bool customCursor;
        private bool tutorial;
        private bool initiated;
        [SerializeField]
        private string name;
        [SerializeField]
        private List<Art> arts = new List<Art>();
        [SerializeField]
        private string[] catagories;
        [SerializeField]
        private string currentCategory;
        [SerializeField]
        private Art currentArt;

        public float MusicVolume
        {
            get
            {
                return this.musicVolume;
            }
            set
            {
                this.musicVolume = value;
            }
        }
        public float EffectsVolume
        {
            get
            {
                return this.effectsVolume;
            }
            set
            {
                this.effectsVolume = value;
            }
        }
        public bool FullScreen
        {
            get
            {
                return this.fullScreen;                
            }
            set
            {
                this.fullScreen = value;
            }
        }
        public bool CustomCursor
        {
            get
            {
                return this.customCursor;
            }
            set
            {
                this.customCursor = value;
            }
        }
        /// <summary>
        /// Leaves Tutorial and Initiated untouched, so a new profile starts with both false.
        /// </summary>
        public void SetDefault()
        {
            this.musicVolume = 0.5f;
            this.effectsVolume = 0.5f;
            this.fullScreen = true;
            this.customCursor = true;
        }

        public bool Tutorial
        {
            get
            {
                return this.tutorial;
            }
            set
            {
                this.tutorial = value;
            }
        }
        public bool Initiated
        {
            get
            {
                return this.initiated;
            }
            set
            {
                this.initiated = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public List<Art> Arts
        {
            get
            {
                return this.arts;
            }
            set
            {
                this.arts = value;
            }
        }
        public string[] Categories
        {
            get
            {
                return this.catagories;
            }
            set
            {
                this.catagories = value;
            }
        }
        public string CurrentCategory
        {
            get
            {
                return this.currentCategory;
            }
            set
            {
                this.currentCategory = value;
            }
        }
        public Art CurrentArt
        {
            get
            {
                return this.currentArt;
            }
            set
            {
                this.currentArt = value;
            }
        }

        public void CurrentDone() {
            if(this.CurrentArt!=null)
            {
                // Unlocks only from NotAvailable, so a next picture already started, finished or
                // restarted keeps its state.
                if(this.CurrentArt.State.Equals(ArtState.Done)&&this.CurrentArt.NextArt!=null)
                {
                    if(this.CurrentArt.NextArt.State.Equals(ArtState.NotAvailable))
                    {
                        this.CurrentArt.NextArt.State = ArtState.NotStarted;
                    }
                }
            }
        }

        /// <summary>
        /// Matches on both name and category with case-sensitive Equals.
        /// </summary>
        public bool Contains(string category,string name)
        {
            if (this.arts.Find(item => item.Name.Equals(name) && item.Category.Equals(category)) != null)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns null when no picture matches; Manager.GetArt checks for that.
        /// </summary>
        public Art ReturnArt(string name, string category) {
            return this.arts.Find(item => item.Name.Equals(name)&& item.Category.Equals(category));
        }
        public void SetNext(Art art) {
            // Scans from the end, so the link goes from the latest other picture of the same
            // category. Example: list A1, A2, B1, A3 with art A3 skips A3 and B1 and sets
            // A2.NextArt to A3.
            for (int i = this.arts.Count - 1; i >= 0; i--)
            {
                if (!this.arts[i].Equals(art) && this.arts[i].Category.Equals(art.Category))
                {
                    this.arts[i].NextArt = art;
                    return;
                }
            }
        }
        public void CheckArtState(Art art) {
            // A picture not in this profile's list is ignored.
            if (!this.arts.Contains(art))
            {
                return;
            }
            // Walks back from the picture's own index to the nearest earlier picture of its
            // category; if that one is Done or Restart, the picture becomes NotStarted. The first
            // picture of a category has no predecessor and keeps its state.
            for (int i = this.arts.IndexOf(art); i >= 0; i--)
            {
                if (!this.arts[i].Equals(art) && this.arts[i].Category.Equals(art.Category))
                {
                    if(this.arts[i].State.Equals(ArtState.Done)||this.arts[i].State.Equals(ArtState.Restart))
                    {
                        art.State = ArtState.NotStarted;
                    }
                    return;
                }
            }
        }
    }
}
