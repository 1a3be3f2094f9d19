// Stand-ins for the smaller plug-ins, written from the project's calls: PrefsEditor's secure prefs
// (plain values through PlayerPrefs under the same keys, no cipher), BeautifulTransitions
// (transitions are a renderer's work: none is played; the camera shake
// moves the camera), the Heyzap ads SDK (a fetched ad is available and shows at once; a rewarded
// one is watched to the end) and the CnControls namespace that the project imports.
using System;
using UnityEngine;

namespace PrefsEditor
{
    public static class SecurePlayerPrefs
    {
        public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static float GetFloat(string key, float defaultValue = 0) => PlayerPrefs.GetFloat(key, defaultValue);
        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);
        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
    }
}

namespace BeautifulTransitions.Scripts.Transitions
{
    public static class TransitionHelper
    {
        public static void TransitionOut(GameObject target, Action onComplete = null)
        {
            Debug.Log("Transition out " + target.name);
        }
    }
}

namespace BeautifulTransitions.Scripts.Transitions.Components { }

namespace BeautifulTransitions.Scripts.Shake.Components
{
    /// <summary>Moves the camera by a random offset within range, fading out over the duration.</summary>
    public class ShakeCamera : MonoBehaviour
    {
        float duration, left;
        Vector3 range, offset;

        public void Shake(float duration, Vector3 range)
        {
            this.duration = left = duration;
            this.range = range;
        }

        void Update()
        {
            transform.position -= offset;
            offset = Vector3.zero;
        }

        void LateUpdate()
        {
            if (left <= 0) return;
            left -= Time.deltaTime;
            float k = Mathf.Clamp01(left / duration);
            offset = new Vector3(UnityEngine.Random.Range(-range.x, range.x) * k, UnityEngine.Random.Range(-range.y, range.y) * k);
            transform.position += offset;
        }
    }
}

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static void Start(string publisherId, int options) => Debug.Log("Heyzap: started for " + publisherId);
        public static void ShowMediationTestSuite() => Debug.Log("Heyzap: mediation test suite shown");
    }

    public static class HZInterstitialAd
    {
        public static void Show() => Debug.Log("Heyzap: interstitial ad shown");
    }

    /// <summary>One kind of ad: a fetched ad is available until it is shown.</summary>
    class AdUnit
    {
        bool available;
        public void Fetch() => available = true;
        public bool IsAvailable() => available;

        public bool Show(string kind)
        {
            if (!available) return false;
            available = false;
            Debug.Log("Heyzap: " + kind + " ad shown");
            return true;
        }
    }

    public static class HZVideoAd
    {
        static readonly AdUnit ads = new AdUnit();
        public static void Fetch() => ads.Fetch();
        public static bool IsAvailable() => ads.IsAvailable();
        public static void Show() => ads.Show("video");
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);
        static readonly AdUnit ads = new AdUnit();
        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) => listener = displayListener;
        public static void Fetch() => ads.Fetch();
        public static bool IsAvailable() => ads.IsAvailable();

        /// <summary>The ad is watched to the end.</summary>
        public static void Show()
        {
            if (ads.Show("rewarded")) listener?.Invoke("incentivized_result_complete", "default");
        }
    }
}

namespace CnControls { }
