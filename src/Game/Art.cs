/*
 * Holds one picture's record inside a profile. Category and name identify it, State and the two
 * times track play, and BgColor holds its background. NextArt links to the following picture of
 * the same category, so finishing one can unlock the next (see Profile.CurrentDone).
 */
using UnityEngine;

namespace Game {
    [System.Serializable]
    public class Art {
        /// <summary>
        /// These fields are not marked SerializeField, so Unity serialization keeps only name,
        /// state and bgColor. The others are restored from save data by GameData.Load.
        /// </summary>
        private string category;
        [SerializeField]
        private string name;
        [SerializeField]
        private ArtState state;
        private float bestTime;
        private float currentTime;
        [SerializeField]
        private Color bgColor;
        private Art nextArt;

        public string Category {
            get {
                return this.category;
            }
        }

        public string Name {
            get {
                return this.name;
            }
        }
        public ArtState State {
            get {
                return this.state;
            }
            set {
                this.state = value;
            }
        }
        public float BestTime {
            get {
                return this.bestTime;
            }
            set {
                this.bestTime = value;
            }
        }
        public float CurrentTime {
            get {
                return this.currentTime;
            }
            set {
                this.currentTime = value;
            }
        }
        public Color BgColor {
            get {
                return this.bgColor;
            }
            set {
                this.bgColor = value;
            }
        }
        public Art NextArt {
            get {
                return this.nextArt;
            }
            set {
                this.nextArt = value;
            }
        }

        /// <summary>
        /// New pictures start locked as NotAvailable, with zeroed times and a fixed default
        /// background color. Load overwrites these values from save data.
        /// </summary>
        public Art(string category, string name) {
            this.category = category;
            this.name = name;
            this.state = ArtState.NotAvailable;
            this.bestTime = 0;
            this.currentTime = 0;
            this.bgColor = new Color(0.6745098f, 0.8941177f, 0.9921569f);
        }
    }
}
