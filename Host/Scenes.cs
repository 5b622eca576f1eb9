// The scenes the game's scripts expect, built as Unity would load them from the scene files the repo
// does not hold. Art is blank; the values are the plainest that make the game's jobs playable.
using System.Linq;
using UnityEngine;

namespace SpiderWayHost
{
    public static partial class Scenes
    {
        public const int SFXCount = 91, MusicCount = 12;

        /// <summary>Application.LoadLevel* lands here.</summary>
        public static void Load(string name, bool additive)
        {
            switch (name)
            {
                case "loading": Loading(); break;
                case "main": MainScene(); break;
                case "story": StoryScene(); break;
                default: Debug.LogError("Scene '" + name + "' is not in the build."); break;
            }
        }

        /// <summary>The studio framework's objects the game stands on: the 2D camera and SharedManager with its managers.</summary>
        public static SharedManager Framework(int touchLayers = -1)
        {
            Engine.BeginLoad();
            var cam = new GameObject("Main Camera", typeof(Camera), typeof(Camera2D)) { tag = "MainCamera" };
            cam.transform.position = new Vector3(0, 0, -10);
            cam.GetComponent<Camera>().orthographicSize = Screen.height / 2f;
            var go = new GameObject("SharedManager");
            var shared = go.AddComponent<SharedManager>();
            var sound = go.GetComponent<SoundManager>();
            sound.SFXSounds = Clips("sfx", SFXCount, 1f);
            sound.MusicSounds = Clips("music", MusicCount, 120f);
            sound.defaultFadeDuration = 1f;
            go.GetComponent<FingerManager>().Culling = touchLayers;
            Engine.EndLoad();
            return shared;
        }

        static AudioClip[] Clips(string prefix, int count, float seconds)
        {
            return Enumerable.Range(0, count).Select(i => AudioClip.Create(prefix + i, (int)(seconds * 44100), 1, 44100, false, false)).ToArray();
        }
    }
}
