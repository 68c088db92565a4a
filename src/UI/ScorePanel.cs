/*
 * Result panel: Init wires the replay and next buttons to the caller's callbacks. SetTime places a
 * numbers image inside the texture frame and writes the current and best times as minutes:seconds.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI
{
    public class ScorePanel : MonoBehaviour
    {
        [SerializeField] private Transform texture;
        [SerializeField] private Button replay, next;
        [SerializeField] private TextMeshPro currentTime,bestTime;

        public delegate void ScorePanelEvent();

        private Vector2 textureSize;

        public void Init(ScorePanelEvent replayEvent,ScorePanelEvent nextEvent, Vector2 textureSize)
        {
            // Old listeners are cleared first, so repeated Init calls leave one handler per
            // button.
            replay.onClick.RemoveAllListeners();
            next.onClick.RemoveAllListeners();
            replay.onClick.AddListener(() => replayEvent());
            next.onClick.AddListener(() => nextEvent());
            this.textureSize = textureSize;
        }

        public void SetTime(RectTransform numbers, float currentTime, float bestTime)
        {
            SetNumbers(numbers);
            this.currentTime.text = GetTime(currentTime);
            this.bestTime.text = GetTime(bestTime);
        }

        private void SetNumbers(RectTransform numbers)
        {
            numbers.SetParent(texture);
            Vector2 textureSize = texture.GetComponent<RectTransform>().sizeDelta;
            Vector2 numbersSize = numbers.sizeDelta;
            // The scale is frame height over image height: a 400-high frame and an 800-high image
            // give 0.5, applied on all axes to keep proportions.
            float scale = 1 / (numbersSize.y / textureSize.y);
            numbers.anchoredPosition = Vector2.zero;
            numbers.localScale = new Vector3(scale, scale, scale);
        }

        private string GetTime(float time)
        {
            // 125.7 seconds gives 5 seconds and 2 minutes, shown as 02:05; minutes are not capped,
            // so 6000 shows 100:00.
            int seconds = (int)(time % 60);
            int minutes = (time / 60) < 1 ? 0 : Mathf.FloorToInt(time / 60);
            return string.Format("{0}:{1}", minutes < 10 ? "0" + minutes.ToString() : minutes.ToString(),
                seconds < 10 ? "0" + seconds.ToString() : seconds.ToString());
        }
    }
}
