using Analytics;
using UnityEngine;

/// <summary>
/// The game's name for Analytics.MonoSingleton: the same lazily found or created instance.
/// </summary>
public class Singleton<T> : MonoSingleton<T> where T : MonoBehaviour
{
}
