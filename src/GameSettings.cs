using UnityEngine;

/// <summary>
/// The settings asset that DataManager loads from Resources.
/// </summary>
public class GameSettings : ScriptableObject {
}
