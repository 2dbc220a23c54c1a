// Stand-ins for the Unity plug-ins that the scripts call (not the real ones): DOTween's CanvasGroup
// fade on the frame loop, Firebase Analytics and the rewarded-video ad printing what they would send,
// and the AssetBundles helper's platform name.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        internal CanvasGroup target;
        internal float from, to, duration, elapsed;
        internal TweenCallback onComplete;

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        public static int KillAll()
        {
            int killed = tweens.Count;
            tweens.Clear();
            return killed;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tweener t in tweens.ToList())
            {
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                float k = t.duration <= 0f ? 1f : Math.Min(1f, t.elapsed / t.duration);
                t.target.alpha = t.from + (t.to - t.from) * k;
                if (k < 1f) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            var t = new Tweener { target = target, from = target.alpha, to = endValue, duration = duration };
            DOTween.tweens.Add(t);
            return t;
        }

        /// <summary>
        /// The complete argument is ignored and tweens are dropped at their current alpha, unlike
        /// DOTween, where true first completes them.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.tweens.RemoveAll(t => t.target == target);
    }
}

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name) => Debug.Log("Analytics: " + name);
        public static void LogEvent(string name, string parameterName, string parameterValue) => Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue);
        public static void LogEvent(string name, string parameterName, int parameterValue) => Debug.Log("Analytics: " + name + " " + parameterName + "=" + parameterValue);
    }
}

namespace AssetBundles
{
    public static class Utility
    {
        public static string GetPlatformName()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : Application.platform == RuntimePlatform.Android ? "Android" : "Linux";
        }
    }
}

/// <summary>The rewarded-video ad service: only says what it would load.</summary>
public class FacebookRewardVideo
{
    static FacebookRewardVideo instance;

    public static FacebookRewardVideo getInstance() => instance ??= new FacebookRewardVideo();

    public void LoadRewardedVideo() => Debug.Log("Ad: rewarded video requested");
}
