// Stand-ins for the outside packages the game uses: EZ_Pooling (object pool), PlayerPrefsX
// (arrays over PlayerPrefs), and Google Play Games with the engine's Social API, a sign-in and
// leaderboard service that is not rebuilt: it keeps the boards in memory and writes them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EZ_Pooling
{
    public static class EZ_PoolManager
    {
        static Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
        static List<Transform> despawned = new List<Transform>();

        // Reuses a despawned copy of the prefab or makes one, places and activates it.
        public static Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
        {
            var t = despawned.FirstOrDefault(c => prefabOf[c] == prefab);
            if (t != null)
                despawned.Remove(t);
            else
                prefabOf[t = UnityEngine.Object.Instantiate(prefab)] = prefab;
            t.position = position;
            t.rotation = rotation;
            t.gameObject.SetActive(true);
            t.gameObject.SendMessage("OnSpawned");
            return t;
        }

        public static void Despawn(Transform instance)
        {
            if (despawned.Contains(instance)) return;
            instance.gameObject.SendMessage("OnDespawned");
            instance.gameObject.SetActive(false);
            despawned.Add(instance);
        }
    }
}

public static class PlayerPrefsX
{
    // Kept as the length under the key and one 0 or 1 a flag under key_i.
    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        int n = PlayerPrefs.GetInt(key, -1);
        return n < 0 ? Enumerable.Repeat(defaultValue, defaultSize).ToArray()
            : Enumerable.Range(0, n).Select(i => PlayerPrefs.GetInt(key + "_" + i, 0) == 1).ToArray();
    }

    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        PlayerPrefs.SetInt(key, boolArray.Length);
        for (int i = 0; i < boolArray.Length; i++) PlayerPrefs.SetInt(key + "_" + i, boolArray[i] ? 1 : 0);
        return true;
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static void Activate() => Social.activated = true;
    }
}

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public void Authenticate(Action<bool> callback) => callback(Social.activated);
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // ScoreManager imports this namespace; nothing in it is used.
    public static class GameCenterPlatform { }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static bool activated;
        static Dictionary<string, long> boards = new Dictionary<string, long>();
        public static SocialPlatforms.LocalUser localUser => new SocialPlatforms.LocalUser();

        // Keeps each board's best.
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            boards[board] = Math.Max(score, boards.GetValueOrDefault(board));
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (var b in boards) Debug.Log("Leaderboard " + b.Key + ": " + b.Value);
        }
    }
}
