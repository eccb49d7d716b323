// Stand-in for Unity's Animator and audio (Unity is not to be had here). The Animator reads its
// states and transitions from a plain-text controller file that the host names; AudioSource prints
// what it plays or stops, and an AudioClip is a blank placeholder with a name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash;
    }

    /// <summary>
    /// Controller lines read "From -> To: condition ...", a condition being a bool parameter, with a
    /// leading ! when it must be false. The first state named is the default one. After Update the
    /// first transition out of the current state whose conditions all hold is taken.
    /// </summary>
    public class Animator : Component
    {
        public string controller;
        int state;
        Dictionary<int, bool> bools = new Dictionary<int, bool>();
        List<(int from, int to, (int parameter, bool value)[] conditions)> transitions;

        public static int StringToHash(string name) => name.GetHashCode();

        public void SetBool(int id, bool value) => bools[id] = value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Load();
            return new AnimatorStateInfo { shortNameHash = state };
        }

        internal void Tick()
        {
            Load();
            foreach (var transition in transitions)
                if (transition.from == state && transition.conditions.All(c => bools.GetValueOrDefault(c.parameter) == c.value))
                {
                    state = transition.to;
                    return;
                }
        }

        void Load()
        {
            if (transitions != null)
                return;
            transitions = new List<(int, int, (int, bool)[])>();
            foreach (var line in File.ReadAllLines(controller).Where(l => l.Contains("->") && !l.StartsWith("#")))
            {
                var parts = line.Split(new[] { "->", ":" }, StringSplitOptions.TrimEntries);
                if (transitions.Count == 0)
                    state = StringToHash(parts[0]);
                transitions.Add((StringToHash(parts[0]), StringToHash(parts[1]),
                    parts[2].Split(' ', StringSplitOptions.RemoveEmptyEntries)
                        .Select(c => (StringToHash(c.TrimStart('!')), !c.StartsWith("!"))).ToArray()));
            }
        }

        internal override Component Clone(GameObject owner)
        {
            var copy = (Animator)base.Clone(owner);
            copy.bools = new Dictionary<int, bool>(bools);
            return copy;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip clip) => Debug.Log("[audio] " + name + " plays " + clip?.name);

        public void Stop() => Debug.Log("[audio] " + name + " stops");
    }
}
