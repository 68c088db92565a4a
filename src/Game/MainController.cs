/*
 * Persistent app-wide controller that owns the GameData, plays music and sound effects, applies
 * the cursor and screen settings, and reads platform and language from a Game.xml configuration.
 * Awake loads saved profiles only once per run, guarded by a static flag. It also wires its
 * private volume and cursor methods into GameData as callbacks, so later settings changes reach
 * the audio sources and cursor. Update restarts music whenever the music source stops, choosing
 * the next track by scene name. FixedUpdate copies full-screen changes back into the profile and
 * saves them.
 */
using UnityEngine;
using Settings;
using System;
using System.IO;
using System.Xml;
using UnityEngine.SceneManagement;

namespace Game
{
    public class MainController : MonoBehaviour
    {
        [SerializeField]
        private GameData gameData = new GameData();
        [SerializeField]
        private Texture2D cursor;
        [Space]
        [SerializeField]
        private string platform;
        [SerializeField]
        private string language;
        /// <summary>
        /// Static, so it survives scene reloads and keeps Load and the settings wiring from running
        /// again.
        /// </summary>
        private static bool isStarted;
        public static MainController instance;

        [SerializeField]
        private string imageName;
        [SerializeField]
        private AudioData audioData;
   
        [SerializeField]
        private AudioSource musicSource;
        [SerializeField]
        private AudioSource effectSource;

        /// <summary>
        /// None marks that no music has played yet.
        /// </summary>
        private Music currentClip = Music.None;

        public string Platform
        {
            get
            {
                return this.platform;
            }
            set
            {
                this.platform = value;
            }
        }
        public string Language
        {
            get
            {
                return this.language;
            }
            set
            {
                this.language = value;
            }
        }
        public bool Tutorial
        {
            get
            {
                if(this.gameData!=null&&this.gameData.CurrentProfile!=null)
                {
                    return this.gameData.CurrentProfile.Tutorial;
                }
                return false;
            }
            set
            {
                if (this.gameData != null && this.gameData.CurrentProfile != null)
                {
                    this.gameData.CurrentProfile.Tutorial = value;
                    // Saves on every assignment that reaches a profile; without a profile the
                    // value is dropped.
                    SaveManager.Save(gameData);
                }
            }
        }
        public Texture2D CursorTexture
        {
            get
            {
                return this.cursor;
            }
            set
            {
                this.cursor = value;
            }
        }
        public GameData Data
        {
            get
            {
                return this.gameData;
            }
            set
            {
                this.gameData = value;
            }
        }

        void Awake()
        {
            if (MainController.instance != null)
            {
                Destroy(this.gameObject);
            }
            if (MainController.instance == null)
            {
                MainController.instance = this;
            }
            if(!isStarted)
            {
                // InitSettings comes before Load so the callbacks are in place. Load applies no
                // settings, so the volumes are pushed right after it.
                this.gameData.InitSettings(MusicVolume, EffectVolume, SetCursor);
                this.gameData.Load();
                isStarted = true;
                this.LoadImage();
                this.CreateFolders();
                if (this.gameData != null)
                {
                    MusicVolume(this.gameData.MusicVolume);
                    EffectVolume(this.gameData.EffectsVolume);
                }
            }
            XmlDocument document = new XmlDocument();
            // A null resolver stops the XML loader from fetching external entities or DTDs.
            document.XmlResolver = null;
            string path = string.Concat(Application.dataPath, "/Resources/Game.xml");
            // Looks in dataPath/Resources first, then in a Data/Resources folder beside dataPath.
            // If neither file exists, the first path is still tried.
            if (File.Exists(Application.dataPath + "/Resources/Game.xml"))
            {
                path = Application.dataPath + "/Resources/Game.xml";
            }
            else
            {
                if (File.Exists(Application.dataPath + "/../Data/Resources/Game.xml"))
                {
                    path = Application.dataPath + "/../Data/Resources/Game.xml";
                }
            }
            XmlElement main;
            try
            {
                document.Load(path);
            }
            catch
            {
                // Any load failure falls back to the Game text asset in Resources.
                TextAsset text = (TextAsset)Resources.Load("Game");
                document.LoadXml(text.text);
            }
            // Platform and language come from attributes of the document's first node.
            main = (XmlElement)document.FirstChild;
            this.Platform = main.GetAttribute("platform");
            this.Language = main.GetAttribute("language");
            Localizator.Initialize();
        }


        void Start() {
            // Passing the component keeps its whole GameObject across scene loads.
            DontDestroyOnLoad(this);
            // Applies the saved cursor setting; Awake pushes only the volumes.
            this.SetCursor(this.gameData.CustomCursor);
        }

        void FixedUpdate()
        {
            // Catches full-screen changes made by anything other than the FullScreen setter, then
            // stores and saves them. The GameData setter then finds Screen already matching and
            // does not switch again.
            if(this.gameData.FullScreen!=Screen.fullScreen)
            {
                this.gameData.FullScreen = Screen.fullScreen;
                SaveManager.Save(this.gameData);
            }
        }

        void Update()
        {
            // Whenever the music source is not playing, MusicController picks the next track.
            if(!musicSource.isPlaying)
            {
                MusicController();
            }
        }

        void CreateFolders()
        {
            if (!Directory.Exists(Application.persistentDataPath + "/Arts"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/Arts");
            }
        }

        private void SetCursor(bool value)
        {
            if (value==true)
            {
                Cursor.SetCursor(CursorTexture, Vector2.zero, CursorMode.Auto);
            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }
        public void LoadImage()
        {
            // An empty image name keeps the inspector cursor, and so does a null texture from the
            // loader.
            if (this.imageName.Length > 0)
            {
                Texture2D tex = UILoader.Loader.GetTexture(this.imageName);
                if (tex != null)
                {
                    this.cursor = tex;
                }
            }
        }

        private void OnApplicationQuit()
        {
            try
            {
                // On four platform values only, starts the .url file found one folder above
                // dataPath, or else the one inside it. Any exception is swallowed so quitting goes
                // on.
                if (Platform == "windows_fgp_premium" || Platform == "windows_mrg_premium" || Platform == "windows_gt_premium" || Platform == "windows_fgd_premium")
                {
                    System.Diagnostics.Process.Start(File.Exists(Application.dataPath + "/../play.url") ? Application.dataPath + "/../play.url" : Application.dataPath + "/play.url");
                }
            }
            catch
            {

            }
        }
        public void PlayMusic(Music music)
        {
            // Requests for the current clip are ignored in the Game scene, and elsewhere while it
            // still plays, so outside Game a finished track restarts when asked again. Example:
            // Title ends and MusicController asks for Title; the source is stopped and the scene
            // is not Game, so Title plays again.
            if (music.Equals(this.currentClip))
            {
                if (SceneManager.GetActiveScene().name == "Game")
                {
                    return;
                }
            }

            if (music.Equals(this.currentClip))
            {
                if(this.musicSource.isPlaying)
                {
                    if(SceneManager.GetActiveScene().name != "Game")
                    {
                        return;
                    }
                }            
            }
            AudioData.Audio audio = this.audioData.ReturnAudio(music);
            if(audio!=null)
            {
                musicSource.clip = audio.Clip;
                // Profile volume overrides the clip's own default volume.
                if (this.gameData.CurrentProfile != null)
                {
                    this.musicSource.volume = this.gameData.CurrentProfile.MusicVolume;
                }
                else
                {
                    musicSource.volume = audio.Volume;
                }
                musicSource.Play();
                this.currentClip = music;
            }
        }

        public void PlayEffect(Music effect)
        {
            AudioData.Audio audio = this.audioData.ReturnAudio(effect);
            if (audio != null)
            {
                // One shared source, so a new effect replaces any effect still playing.
                this.effectSource.clip = audio.Clip;
                if (this.gameData.CurrentProfile != null)
                {
                    this.effectSource.volume = this.gameData.CurrentProfile.EffectsVolume;
                }
                else
                {
                    this.effectSource.volume = audio.Volume;
                }
                this.effectSource.Play();
            }
        }

        private void MusicVolume(float volume)
        {
            if(this.musicSource!=null)
            {
                this.musicSource.volume = volume;
            }
        }
        private void EffectVolume(float volume)
        {
            if(this.effectSource!=null)
            {
                this.effectSource.volume = volume;
            }
        }
        /// <summary>
        /// In the Game scene tracks cycle Gameplay_1, 2, 3 and back to 1, and any other clip,
        /// including Title or None, starts the cycle at 1. Elsewhere Title is requested.
        /// </summary>
        private void MusicController()
        {
            if (SceneManager.GetActiveScene().name.Equals("Game"))
            {
                if (this.currentClip.Equals(Music.Gameplay_1))
                {
                    this.PlayMusic(Music.Gameplay_2);
                }
                else if (this.currentClip.Equals(Music.Gameplay_2))
                {
                    this.PlayMusic(Music.Gameplay_3);
                }
                else
                {
                    this.PlayMusic(Music.Gameplay_1);
                }
            }
            else
            {
                this.PlayMusic(Music.Title);
            }
        }


        /// <summary>
        /// Lists both music tracks and sound effects; PlayMusic and PlayEffect both look them up
        /// through AudioData.
        /// </summary>
        public enum Music
        {
            Title,
            Gameplay_1,
            Gameplay_2,
            Gameplay_3,
            CellColored,
            ColorChose,
            SizeButton,
            ButtonHighlight,
            ButtonOrTogglePush,
            LevelChoose,
            LevelDone,
            Tutorial,
            EnterLevel,
            ColorDone,
            None        
        }
    }
}
