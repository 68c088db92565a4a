/*
 * Holds the save-file snapshot: Data.Init copies every profile in GameData into a Profile, each
 * art into an Art with its state as text, and records which profile is current by name. The fields
 * are private, but because the types are [Serializable] the JSON serializer writes and reads those
 * fields directly; the getters only expose them.
 */
using System;
using UnityEngine;
using Game;

namespace Settings
{
    [Serializable]
    public class Data
    {
        private Profile[] profiles;
        /// <summary>
        /// -1 means no current profile, or none whose name matched.
        /// </summary>
        private int currentProfile = -1;

        public Profile[] Profiles { get { return profiles; } }
        public int CurrentProfile { get { return currentProfile; } }

        public void Init(GameData gameData)
        {
            // Profiles keep the order of GameData's list, so the current index refers to that
            // order.
            profiles = new Profile[gameData.Profiles.Count];

            for(int i = 0; i < profiles.Length; i++)
            {
                profiles[i] = new Profile(gameData.Profiles[i].Arts, 
                                    gameData.Profiles[i].Name,
                                    gameData.Profiles[i].Tutorial,
                                    gameData.Profiles[i].Initiated,
                                    gameData.Profiles[i].MusicVolume,
                                    gameData.Profiles[i].EffectsVolume,
                                    gameData.Profiles[i].FullScreen,
                                    gameData.Profiles[i].CustomCursor);

                // Matched by name, so with duplicate names the last match wins; example: profiles
                // A, B, C with current B give 1.
                if(gameData.CurrentProfile != null)
                    if(gameData.Profiles[i].Name.Equals(gameData.CurrentProfile.Name))
                        currentProfile = i;
            }
        }
    }

    [Serializable]
    public class Profile
    {
        private bool tutorial;
        private bool initiated;
        private string name;
        private Art[] arts;
        private float musicVolume;
        private float effectsVolume;
        private bool fullScreen;
        private bool customCursor;

        public bool Tutorial { get { return tutorial; } }
        public bool Initiated { get { return initiated; } }
        public string Name { get { return name; } }
        public Art[] Arts { get { return arts; } }
        public float MusicVolume { get { return musicVolume; } }
        public float EffectsVolume { get { return effectsVolume; } }
        public bool FullScreen { get { return fullScreen; } }
        public bool CustomCursor { get { return customCursor; } }

        /// <summary>
        /// The parameter names Game.Art in full because inside Settings the plain name Art means
        /// this namespace's own class.
        /// </summary>
        public Profile(System.Collections.Generic.List<Game.Art> arts, 
                        string name,
                        bool tutorial,
                        bool initiated,
                        float musicVolume,
                        float effectsVolume,
                        bool fullScreen,
                        bool customCursor)
        {
            this.arts = new Art[arts.Count];
            this.name = name;
            this.tutorial = tutorial;
            this.initiated = initiated;

            // Each art is copied into a new Settings.Art, mapping BgColor to Color and turning the
            // enum state into its name, such as NotStarted.
            for (int i = 0; i < this.arts.Length; i++)
                this.arts[i] = new Art(arts[i].Name, arts[i].Category,
                                    arts[i].BestTime, arts[i].CurrentTime,
                                    arts[i].BgColor, arts[i].State.ToString());

            this.musicVolume = musicVolume;
            this.effectsVolume = effectsVolume;
            this.fullScreen = fullScreen;
            this.customCursor = customCursor;
        }
    }

    /// <summary>
    /// One art's saved progress; state is a string, so the file keeps the state's name rather than
    /// its number.
    /// </summary>
    [Serializable]
    public class Art
    {
        private string name;
        private string category;
        private float bestTime;
        private float currentTime;
        private Color color;
        private string state;

        public string Name { get { return name; } }
        public string Category { get { return category; } }
        public float BestTime { get { return bestTime; } }
        public float CurrentTime { get { return currentTime; } }
        public Color Color { get { return color; } }
        public string State { get { return state; } }

        public Art(string name, string category, float bestTime, float currentTime, Color color, string state)
        {
            this.name = name;
            this.category = category;
            this.bestTime = bestTime;
            this.currentTime = currentTime;
            this.color = color;
            this.state = state;
        }
    }
}
