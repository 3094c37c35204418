using UnityEngine;

/// <summary>
/// The one component T, made on a new GameObject kept across scenes the first time it is asked
/// for: the plug-in's singleton, which serves AndroidCamera too.
/// </summary>
public abstract class Singleton<T> : SA.Common.Pattern.Singleton<T> where T : MonoBehaviour {
}
