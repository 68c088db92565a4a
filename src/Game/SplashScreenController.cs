/*
 * Plays a chain of splash screens and then opens the first scene. Images are first loaded from a
 * logo folder beside the data folder, or else from Resources/logo, into the image slots; then each
 * screen shows for 3.75 seconds before the next one. Any key pressed after loading cancels the
 * running timer and advances at once. After the last screen, all screens are hidden, the component
 * disables itself and ScenesManager.FirstScene is called. Initialized keeps key skipping off until
 * loading has finished and the first screen is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

namespace Game
{
    public class SplashScreenController : MonoBehaviour
    {
        [SerializeField] private List<GameObject> splashScreenObjects;
        [SerializeField] private List<Image> splashScreenImages;
        [SerializeField] private List<RectTransform> splashScreenTransforms;
        /// <summary>
        /// Number of screens cycled through; replaced by the number of images found on disk when
        /// any are found.
        /// </summary>
        [SerializeField] private int splashScreenCount;
        /// <summary>
        /// Index of the screen shown; the serialized value is where the sequence starts.
        /// </summary>
        [SerializeField] private int currentSplashScreen;
        [SerializeField] private bool initialized;

        public List<GameObject> SplashScreenObjects { get => splashScreenObjects; set => splashScreenObjects = value; }
        public List<Image> SplashScreenImages { get => splashScreenImages; set => splashScreenImages = value; }
        public List<RectTransform> SplashScreenTransforms { get => splashScreenTransforms; set => splashScreenTransforms = value; }
        public int SplashScreenCount { get => splashScreenCount; set => splashScreenCount = value; }
        public int CurrentSplashScreen { get => currentSplashScreen; set => currentSplashScreen = value; }
        public bool Initialized { get => initialized; set => initialized = value; }

        void Awake()
        {
            StartCoroutine(ShowSplashScreens());
        }

        // Update is called once per frame
        void Update()
        {
            // Stopping all coroutines first removes the pending SetSplash timer, which would
            // otherwise also advance and skip a screen.
            if(Input.anyKeyDown && Initialized)
            {
                StopAllCoroutines();
                StartCoroutine(NextSplash());
            }
        }

        private IEnumerator ShowSplashScreens()
        {
            // The folder is looked up next to the data folder, outside the built data itself.
            if (Directory.Exists(Application.dataPath + "/../logo"))
            {
                int count = 0;
                for (int i = 0; i < SplashScreenImages.Count; i++)
                {
                    // File names are 1-based: slot i looks for (i + 1).png, then (i + 1).jpg.
                    string path = Application.dataPath + "/../logo/" + (i + 1) + ".png";
                    string jpgPath = Application.dataPath + "/../logo/" + (i + 1) + ".jpg";
                    // A PNG wins over a JPG with the same number; an empty string means neither
                    // exists and the slot is skipped. For example, if only 1.png and 3.jpg exist,
                    // they fill slots 0 and 1 and the count becomes 2.
                    string lastpath = File.Exists(path) ? path : File.Exists(jpgPath) ? jpgPath : "";
                    if(lastpath != "")
                    {
                        WWW www = new WWW("file:///" + lastpath);
                        // Waits until the file has fully loaded before reading its texture.
                        yield return www;
                        Texture2D texture = www.texture;
                        www.Dispose();
                        // The pivot is bottom-left at 10 pixels per unit, and the rect is sized to
                        // the image in pixels. Found images fill the slots in order from the first.
                        SplashScreenImages[count].sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 10);
                        SplashScreenTransforms[count].sizeDelta = new Vector2(texture.width, texture.height);
                        count++;
                    }
                }
                // Only files actually found are counted; when none are found, the serialized count
                // stays and the screens show as they are.
                if(count > 0)
                {
                    SplashScreenCount = count;
                }
                // Starts the timed chain from the current screen once every image is in place.
                StartCoroutine(SetSplash(CurrentSplashScreen));
            }
            else if (Directory.Exists(Application.dataPath + "/Resources/logo/"))
            {
                int count = 0;
                for (int i = 0; i < SplashScreenImages.Count; i++)
                {
                    string path = Application.dataPath + "/Resources/logo/" + (i + 1) + ".png";
                    string jpgPath = Application.dataPath + "/Resources/logo/" + (i + 1) + ".jpg";
                    string lastpath = File.Exists(path) ? path : File.Exists(jpgPath) ? jpgPath : "";
                    if (lastpath != "")
                    {
                        WWW www = new WWW("file:///" + lastpath);
                        yield return www;
                        Texture2D texture = www.texture;
                        www.Dispose();
                        SplashScreenImages[count].sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 10);
                        SplashScreenTransforms[count].sizeDelta = new Vector2(texture.width, texture.height);
                        count++;
                    }
                }
                if (count > 0)
                {
                    SplashScreenCount = count;
                }
                StartCoroutine(SetSplash(CurrentSplashScreen));
            }
            else
            {
                // With neither folder present, the serialized sprites and count are used
                // unchanged.
                StartCoroutine(SetSplash(CurrentSplashScreen));
            }
            Initialized = true;
        }
        private IEnumerator NextSplash()
        {
            // Increments before comparing, so with 3 screens and current 2 the index becomes 3 and
            // the sequence ends.
            if (++CurrentSplashScreen < SplashScreenCount)
            {
                StartCoroutine(SetSplash(CurrentSplashScreen));
                yield return null;
            }
            else
            {
                // Hides every counted screen before leaving, then disables this component so
                // Update stops reacting to keys.
                for (int i = 0; i < SplashScreenCount; i++)
                {
                    SplashScreenObjects[i].SetActive(false);
                }
                this.enabled = false;
                ScenesManager.FirstScene();
            }
        }
        /// <summary>
        /// Each call hides every counted screen, shows only the one at value, waits, and then
        /// starts NextSplash, which calls back here; the chain continues until NextSplash runs past
        /// the count.
        /// </summary>
        private IEnumerator SetSplash(int value)
        {
            for (int i = 0; i < SplashScreenCount; i++)
            {
                SplashScreenObjects[i].SetActive(false);
            }
            // value must be a valid index into SplashScreenObjects.
            SplashScreenObjects[value].SetActive(true);
            yield return new WaitForSeconds(3.75f);
            StartCoroutine(NextSplash());
        }
    }
}
