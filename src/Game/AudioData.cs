/*
 * An asset holding sound entries, each joining a clip, a music type and a volume; ReturnAudio
 * hands back the entry for a requested type.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Game
{
    [CreateAssetMenu(fileName = "Audio Data", menuName = "Create Audio data")]
    public class AudioData : ScriptableObject
    {
        [SerializeField] private List<Audio> audioList = new List<Audio>();

        [Serializable]
        public class Audio
        {
            [SerializeField] private AudioClip clip;
            [SerializeField] private MainController.Music type;
            /// <summary>
            /// New entries start at full volume, 1.
            /// </summary>
            [SerializeField] private float volume = 1;

            public AudioClip Clip { get { return clip; } }
            public MainController.Music Type { get { return type; } }
            public float Volume {  get { return volume; } }
        }

        /// <summary>
        /// Scans in list order, so with duplicate types the first entry wins; a type with no entry
        /// yields null, which callers must check.
        /// </summary>
        public Audio ReturnAudio(MainController.Music type)
        {
            for (int i = 0; i < audioList.Count; i++)
            {
                if (audioList[i].Type == type)
                    return audioList[i];
            }
            return null;
        }
    }
}
