/*
 * One tutorial step that turns input and its own lifecycle into UnityEvents set in the inspector.
 * Clicks of the listed buttons raise buttonEvent, mouse releases raise the mouse events, and a run
 * of idle time raises noActionEvent. An idle timer adds up frame time and is reset by each of
 * these, by enable and disable, and by ActivateEvent. All of these except button clicks and the
 * idle event are followed by disableActionEvent. Button listeners exist only while the step is
 * enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Game;
using UILoader;
using Settings;

namespace ProjectX
{
    public class TutorialStep : MonoBehaviour
    {
        [SerializeField] private List<Button> objects;

        /// <summary>
        /// maxNoActionTime is the seconds without a mouse release before noActionEvent fires; at 0
        /// it fires every frame.
        /// </summary>
        [Space]
        [SerializeField] private float maxNoActionTime;
        [SerializeField] private float currentNoActionTime;

        [Space]
        [SerializeField] private List<Vector2> charactersToMonitor;

        #region Events
        [Space]
        [SerializeField] private UnityEvent awaken;
        [SerializeField] private UnityEvent starting;

        [SerializeField] private UnityEvent enabled;
        [SerializeField] private UnityEvent disabled;

        [SerializeField] private UnityEvent leftMouseButtonDown;
        [SerializeField] private UnityEvent rightMouseButtonDown;
        [SerializeField] private UnityEvent buttonEvent;
        [SerializeField] private UnityEvent noActionEvent;

        [SerializeField] private UnityEvent disableActionEvent;

        /// <summary>
        /// Raised by index through ActivateEvent.
        /// </summary>
        [SerializeField] private List<UnityEvent> otherEvents;
        #endregion

        #region Properties
        public List<Button> Objects { get { return objects; } set { objects = value; } }
        public float MaxNoActionTime { get { return maxNoActionTime; } set { maxNoActionTime = value; } }
        public float CurrentNoActionTime { get { return currentNoActionTime; } set { currentNoActionTime = value; } }
        public List<Vector2> CharactersToMonitor { get { return charactersToMonitor; } set { charactersToMonitor = value; } }
        public UnityEvent Awaken { get { return awaken; } set { awaken = value; } }
        private UnityEvent Starting { get { return starting; } set { starting = value; } }
        public UnityEvent Enabled { get { return enabled; } set { enabled = value; } }
        public UnityEvent Disabled { get { return disabled; } set { disabled = value; } }
        public UnityEvent LeftMouseButtonDown { get { return leftMouseButtonDown; } set { leftMouseButtonDown = value; } }
        public UnityEvent RightMouseButtonDown { get { return rightMouseButtonDown; } set { rightMouseButtonDown = value; } }
        public UnityEvent ButtonEvent { get { return buttonEvent; } set { buttonEvent = value; } }
        public UnityEvent NoActionEvent { get { return noActionEvent; } set { noActionEvent = value; } }
        public UnityEvent DisableActionEvent { get { return disableActionEvent; } set { disableActionEvent = value; } }
        public List<UnityEvent> OtherEvents { get { return otherEvents; } set { otherEvents = value; } }

        #endregion

        /// <summary>
        /// Subscribes ButtonEvent.Invoke of the current event object; OnEnable calls this, so an
        /// extra manual call would add the listener twice.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < Objects.Count; i++)
                Objects[i].onClick.AddListener(ButtonEvent.Invoke);
        }

        /// <summary>
        /// Removal matches the delegate by its event object, so replacing ButtonEvent while enabled
        /// leaves the old listener attached.
        /// </summary>
        public void Finalize()
        {
            for (int i = 0; i < Objects.Count; i++)
                Objects[i].onClick.RemoveListener(ButtonEvent.Invoke);
        }

        private void Awake()
        {
            // Awake runs before OnEnable and Start, so Awaken fires before Enabled and Starting.
            Awaken.Invoke();
            CurrentNoActionTime = 0;
        }

        private void Start()
        {
            Starting.Invoke();
            CurrentNoActionTime = 0;

            // The monitor coroutine starts only when there are entries to watch.
            if (CharactersToMonitor.Count > 0)
                StartCoroutine(Monitor());
        }

        private void Update()
        {
            // Example: with a limit of 5 seconds at 50 frames per second, noActionEvent fires
            // about every 250 frames without a release.
            CurrentNoActionTime += Time.deltaTime;

            // The idle check runs before the click checks, so a frame that reaches the limit and
            // also has a release raises both.
            if (CurrentNoActionTime >= MaxNoActionTime)
            {
                NoActionEvent.Invoke();
                CurrentNoActionTime = 0;
            }

            // These fire when a button is released in the frame, not on press; the left button
            // wins when both are released together.
            if (Input.GetMouseButtonUp(0))
            {
                LeftMouseButtonDown.Invoke();
                DisableActionEvent.Invoke();
                CurrentNoActionTime = 0;
            }
            else if (Input.GetMouseButtonUp(1))
            {
                RightMouseButtonDown.Invoke();
                DisableActionEvent.Invoke();
                CurrentNoActionTime = 0;
            }
        }

        private void OnEnable()
        {
            Initialize();
            Enabled.Invoke();
            DisableActionEvent.Invoke();
            CurrentNoActionTime = 0;
        }

        private void OnDisable()
        {
            Finalize();
            Disabled.Invoke();
            DisableActionEvent.Invoke();
            CurrentNoActionTime = 0;
        }

        public IEnumerator Monitor()
        {
            while(true)
            {
                int techQuantity = 0;

                for (int i = 0; i < CharactersToMonitor.Count; i++)
                {

                }

                if (techQuantity == CharactersToMonitor.Count)
                {
                    StopCoroutine(Monitor());
                    break;
                }

                yield return null;
            }
        }

        public void ActivateEvent(int value)
        {
            try
            {
                // An out-of-range index throws and is swallowed, so nothing fires and the idle
                // timer keeps running.
                OtherEvents[value].Invoke();
                DisableActionEvent.Invoke();
                CurrentNoActionTime = 0;
            }
            catch { }
        }
    }
}
