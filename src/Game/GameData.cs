/*
 * Keeps the list of player profiles and the selected one, and fronts that profile's settings. Each
 * getter reads the current profile, or falls back to a default when none is selected. Each setter
 * writes the profile and then applies the value, either through callbacks handed in by
 * InitSettings or directly through Screen. InitSettings must run before settings change; until
 * then the callbacks are null and only the profile is updated. Selecting or adding a profile calls
 * ResetSettings, which pushes every stored setting out at once, while Load rebuilds all profiles
 * and their pictures from SaveManager data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Settings;

namespace Game {
    [Serializable]
    public class GameData {
        [SerializeField]
        private List<Profile> profiles = new List<Profile>();
        /// <summary>
        /// Not serialized by Unity. It is restored by Load from a saved index and forced back to
        /// null by the getter whenever the list is empty.
        /// </summary>
        private Profile currentProfile;
        

        public GameData() {
            this.CurrentProfile = null;
        }

        /// <summary>
        /// Callbacks supplied by InitSettings. Each may be null, so every call site checks before
        /// invoking.
        /// </summary>
        private event SetVolume musicVolumeEvent;
        private event SetVolume effectsVolumeEvent;
        private event SetCursor setCursor;

        public float MusicVolume {
            get {
                if (this.CurrentProfile != null)
                {
                    return this.CurrentProfile.MusicVolume;
                }
                else
                {
                    // Default used while no profile is selected; it matches what
                    // Profile.SetDefault stores for a new profile.
                    return 0.5f;
                }
            }
            set {
                if (this.CurrentProfile != null)
                {
                    this.CurrentProfile.MusicVolume = value;
                }
                // The callback fires even with no profile selected, so the audio still changes
                // while the value is stored nowhere.
                if (this.musicVolumeEvent != null)
                {
                    this.musicVolumeEvent(value);
                }
            }
        }
        public float EffectsVolume {
            get {
                if (this.CurrentProfile != null)
                {
                    return this.CurrentProfile.EffectsVolume;
                }
                else
                {
                    return 0.5f;
                }
            }
            set {
                if (this.CurrentProfile != null)
                {
                    this.CurrentProfile.EffectsVolume = value;
                }
                if (this.effectsVolumeEvent != null)
                {
                    this.effectsVolumeEvent(value);
                }
            }
        }
        public bool FullScreen {
            get {
                if (this.CurrentProfile != null)
                {
                    return this.CurrentProfile.FullScreen;
                }
                else
                {
                    return true;
                }
            }
            set {
                if (this.CurrentProfile != null)
                {
                    this.CurrentProfile.FullScreen = value;
                }
                // Screen.fullScreen is written only on a real change, so assigning the current
                // value leaves the screen mode untouched.
                if(Screen.fullScreen != value)
                {
                    Screen.fullScreen = value;
                }
            }
        }
        public bool CustomCursor {
            get {
                if(this.CurrentProfile!=null)
                {
                    return this.CurrentProfile.CustomCursor;
                }
                return false;
            }
            set {
                if(this.CurrentProfile!=null)
                {
                    this.CurrentProfile.CustomCursor = value;
                }
                if(this.setCursor!=null)
                {
                    this.setCursor(value);
                }
            }
        }

        public void InitSettings(SetVolume musicVolume,SetVolume effectsVolume,SetCursor setCursor) {
            this.musicVolumeEvent = musicVolume;
            this.effectsVolumeEvent = effectsVolume;
            this.setCursor = setCursor;
        }

        /// <summary>
        /// Applies every setting of the now-current profile, or the defaults when it is null. Both
        /// volumes and the cursor go through the callbacks, and the screen mode is set directly.
        /// </summary>
        private void ResetSettings() {
            if (this.musicVolumeEvent != null)
            {
                this.musicVolumeEvent(this.MusicVolume);
            }
            if (this.effectsVolumeEvent != null)
            {
                this.effectsVolumeEvent(this.EffectsVolume);
            }
            if (this.setCursor != null)
            {
                this.setCursor(this.CustomCursor);
            }
            Screen.fullScreen = this.FullScreen;
        }

        // Profile Controll
        public List<Profile> Profiles {
            get {
                return this.profiles;
            }
            set {
                this.profiles = value;
            }
        }
        public Profile CurrentProfile {
            get {
                // An empty list clears the selection on every read, so callers never see a current
                // profile when no profiles exist.
                if (this.profiles.Count == 0)
                {
                    this.CurrentProfile = null;
                }
                return this.currentProfile;
            }
            set {
                this.currentProfile = value;
            }
        }

        public void SetProfile(string name)
        {
            // Choosing the already selected name does nothing, so its settings are not re-applied.
            if(this.CurrentProfile!=null&&this.CurrentProfile.Name.Equals(name))
            {
                return;
            }
            // Names are compared with case-sensitive Equals. The loop does not stop at a match, so
            // with duplicate names the last match ends up current.
            for (int i = 0; i < this.profiles.Count; i++)
            {
                if (this.profiles[i].Name.Equals(name))
                {
                    this.CurrentProfile = this.profiles[i];
                    this.ResetSettings();
                }
            }
        }

        public bool AddProfile(string name)
        {
            Profile profile = this.profiles.Find(item => item.Name.Equals(name));
            // Allows at most 7 profiles, each with a unique name. A new profile gets default
            // settings, becomes current at once and has those settings applied. Example: with 7
            // profiles already, or an existing name, nothing changes and false comes back.
            if (this.profiles.Count < 7 && profile == null)
            {
                var newProfile = new Profile();
                this.profiles.Add(newProfile);
                newProfile.Name = name;
                newProfile.SetDefault();
                this.CurrentProfile = newProfile;
                this.ResetSettings();
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool HaveProfile(string name)
        {
            if (this.profiles.Find(item => item.Name.Equals(name)) == null)
            {
                return false;
            }
            return true;
        }

        public bool RemoveProfile(string name)
        {
            Profile find = this.profiles.Find(item => item.Name.Equals(name));
            if (find != null)
            {
                this.profiles.Remove(find);
                // The selection is cleared only when the removed profile was current.
                // ResetSettings is not called, so the applied volumes and cursor stay as they
                // were.
                if (find == this.currentProfile)
                {
                    this.CurrentProfile = null;
                }
                return true;
            }
            else
            {
                return false;
            }
        }


        // Loader
        public void Load() {
            // A null result leaves the existing profiles and selection unchanged.
            Data data = SaveManager.Load();
            if(data==null)
            {
                return;
            }

            // Replaces the whole list; every saved field is copied onto a fresh Profile, and onto
            // a fresh Art for each saved picture.
            this.profiles = new List<Profile>();
            for (int p = 0; p < data.Profiles.Length; p++)
            {
                Profile profile = new Profile();
                profile.Name = data.Profiles[p].Name;
                profile.Tutorial = data.Profiles[p].Tutorial;
                profile.Initiated = data.Profiles[p].Initiated;
                profile.MusicVolume = data.Profiles[p].MusicVolume;
                profile.EffectsVolume = data.Profiles[p].EffectsVolume;
                profile.FullScreen = data.Profiles[p].FullScreen;
                profile.CustomCursor = data.Profiles[p].CustomCursor;
                if (data.Profiles[p].Arts != null)
                {
                    profile.Arts = new List<Art>();
                    for (int i = 0; i < data.Profiles[p].Arts.Length; i++)
                    {
                        var art = new Art(data.Profiles[p].Arts[i].Category, data.Profiles[p].Arts[i].Name);

                        art.BestTime = data.Profiles[p].Arts[i].BestTime;
                        art.BgColor = data.Profiles[p].Arts[i].Color;
                        art.State = this.GetState(data.Profiles[p].Arts[i].State);
                        art.CurrentTime = data.Profiles[p].Arts[i].CurrentTime;
                        profile.Arts.Add(art);
                        // Pictures are linked in saved order: each becomes NextArt of the picture
                        // right before it when both share a category. Example: saved A1, A2, B1
                        // links A1 to A2 and leaves A2 and B1 without a next.
                        if(profile.Arts.Count>1&&profile.Arts[profile.Arts.Count-2].Category.Equals(art.Category))
                        {
                            profile.Arts[profile.Arts.Count - 2].NextArt = art;
                        }
                    }
                }

                this.profiles.Add(profile);
            }
            // data.CurrentProfile is an index into the saved profiles, with -1 meaning none; an
            // index past the end leaves no profile selected. Settings are not re-applied here, so
            // MainController sets the volumes itself after Load.
            if (this.profiles.Count - 1 >= data.CurrentProfile&& data.CurrentProfile != -1)
            {
                this.CurrentProfile = this.profiles[data.CurrentProfile];
            }
            if (this.CurrentProfile == null)
            {
                Debug.Log("Current is null!");
            }
        }

        /// <summary>
        /// Maps a saved state name back to ArtState by comparing it with each member's ToString.
        /// Any unrecognized text, including the name NotAvailable, yields NotAvailable.
        /// </summary>
        public ArtState GetState(string state) {
            if(state.Equals(ArtState.Done.ToString()))
            {
                return ArtState.Done;
            }
            else if(state.Equals(ArtState.InProgress.ToString()))
            {
                return ArtState.InProgress;
            }
            else if (state.Equals(ArtState.Restart.ToString()))
            {
                return ArtState.Restart;
            }
            else if (state.Equals(ArtState.NotStarted.ToString()))
            {
                return ArtState.NotStarted;
            }
            return ArtState.NotAvailable;
        }

        public delegate void SetVolume(float volume);
        public delegate void SetCursor(bool value);
    }
}
