/*
 * Binds two toggles and two sliders to GameData settings. Init copies the stored values into the
 * controls and then subscribes, so each later change writes straight back; Next saves the result.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class OptionsPanel : MonoBehaviour
    {
        # region UI Variables
        [SerializeField] private Toggle fullScreen;
        [SerializeField] private Toggle customCursor;
        [SerializeField] private Slider musicVolume;
        [SerializeField] private Slider effectsVolume;
        # endregion

        # region Properties
        private Game.GameData gameData;
        # endregion

        public void Init(Game.GameData gameData)
        {
            this.gameData = gameData;

            fullScreen.isOn = gameData.FullScreen;
            customCursor.isOn = gameData.CustomCursor;
            musicVolume.value = gameData.MusicVolume;
            effectsVolume.value = gameData.EffectsVolume;

            // Listeners are added after the values are set so that setup does not write back;
            // calling Init twice adds them twice.
            fullScreen.onValueChanged.AddListener(delegate { FullScreen(); });
            customCursor.onValueChanged.AddListener(delegate { CustomCursor(); });
            musicVolume.onValueChanged.AddListener(delegate { MusicVolume(); });
            effectsVolume.onValueChanged.AddListener(delegate { EffectsVolume(); });
        }

        private void FixedUpdate()
        {
            // Pulls outside changes to full screen into the toggle; gameData is null until Init,
            // so Init must run before the first FixedUpdate.
            if (fullScreen.isOn != gameData.FullScreen)
                fullScreen.isOn = gameData.FullScreen;
        }

        private void FullScreen()
        {
            // Setting isOn from FixedUpdate fires this callback too; the equality check then skips
            // the redundant write.
            if (fullScreen.isOn != gameData.FullScreen)
                gameData.FullScreen = fullScreen.isOn;
        }

        private void CustomCursor()
        {
            gameData.CustomCursor = customCursor.isOn;
        }

        private void MusicVolume()
        {
            gameData.MusicVolume = musicVolume.value;
        }

        private void EffectsVolume()
        {
            gameData.EffectsVolume = effectsVolume.value;
        }

        public void Next()
        {
            Settings.SaveManager.Save(gameData);
        }
    }
}
