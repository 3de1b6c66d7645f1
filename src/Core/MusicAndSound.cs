/*
 * Plays background music through one shared looping AudioSource and plays sound effects through
 * short-lived AudioSources, all attached to the main camera. Clips come from the SoundFXData
 * instance that SetSoundInGame creates, which must exist before RunButtonFX or PlaySound run.
 * Game.MusicOn and Game.SoundOn switch output off when they equal 0.
 */
using UnityEngine;

namespace Core {
        public class MusicAndSound {
        public static SoundFXData soundObj;
        public static void SetSoundInGame() {
            // The sound data prefab is instantiated only once; later calls keep the first
            // instance.
            if (soundObj != null) { return; }

            GameObject pre = Resources.Load<GameObject>("Sounds/SoundData");
            soundObj = GameObject.Instantiate(pre).GetComponent<SoundFXData>();
        }

        public static AudioSource MusicSource = null;
        public static bool isMusicFadeOut = false;
        public static void PlayMusic(AudioClip music) {
            // same music playing
            if (MusicSource != null && MusicSource.name == music.name && MusicSource.volume == 1) { return; }

            // create
            if (MusicSource == null) {
                GameObject go = new GameObject(music.name);
                MusicSource = go.AddComponent<AudioSource>();
            }

            // set data
            MusicSource.name = music.name;
            MusicSource.clip = music;
            MusicSource.loop = true;
            MusicSource.transform.SetParent(Camera.main.transform);
            MusicSource.transform.localPosition = Vector3.zero;
            MusicSource.volume = 1;
            MusicSource.Play();

            // MusicOn 0 mutes the source. The clip keeps playing underneath, so unmuting resumes
            // at the current point.
            TurnMusic(Game.MusicOn == 0 ? true : false);
        }

        public static void StopMusic() {
            // Destroys the GameObject created for the source, with the source on it.
            GameObject.Destroy(MusicSource.gameObject);
        }

        public static void TurnMusic(bool mute) {
            if (MusicSource == null) { return; }

            MusicSource.mute = mute;
        }

        public static void RunButtonFX() {
            if (Game.SoundOn == 0) { return; }

            int total = soundObj.AllSound[0].Sounds.Count;

            if (total == 0) {
                return;
            }

            // Random.Range with int arguments excludes the upper bound, so select runs from 0 to
            // total - 1.
            int select = Random.Range(0, total);
            AudioClip clip = soundObj.AllSound[0].Sounds[select];
            GameObject go = new GameObject(clip.name + "-Sound");
            AudioSource source = go.AddComponent<AudioSource>();

            source.clip = clip;
            source.transform.SetParent(Camera.main.transform);
            source.transform.localPosition = Vector3.zero;
            source.volume = 1f;

            source.Play();

            // The object removes itself after the clip's length. RunButtonFX behaves the same as
            // PlaySound(0).
            GameObject.Destroy(go, clip.length);
        }

        public static void PlaySound(int SoundID) {
            if (Game.SoundOn == 0) { return;}
            
            int total = soundObj.AllSound[SoundID].Sounds.Count;

            if (total == 0) {
                return;
            }

            int select = Random.Range(0, total);
            AudioClip clip = soundObj.AllSound[SoundID].Sounds[select];
            GameObject go = new GameObject(clip.name + "-Sound");
            AudioSource source = go.AddComponent<AudioSource>();

            source.clip = clip;
            source.transform.SetParent(Camera.main.transform);
            source.transform.localPosition = Vector3.zero;
            source.volume = 1f;

            source.Play();

            GameObject.Destroy(go, clip.length);
        }
    }
}
