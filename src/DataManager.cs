/*
 * Init loads the GameSettings asset named "GameSettings" from Resources into mGameSettings, which
 * stays null until Init runs or if no such asset exists.
 */
using System.Collections.Generic;

using UnityEngine;

public class DataManager
{

    public static List<string[]> List_GameData = new List<string[]>();
    public static string Path = "Assets/Resources";
    public static string name = "GameSettings";
    public static GameSettings mGameSettings;
    public static void Init()
    {
        mGameSettings = Resources.Load(name, typeof(GameSettings)) as GameSettings;
    }
}
