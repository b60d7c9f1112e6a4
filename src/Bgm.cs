/*
 * Holds the string IDs for the start-screen and gameplay background music.
 */
using UnityEngine;

public static class Bgm
{
    public static string START_SCREEN = "BGM_UI";
    public static string GAME_PLAY = "BGM_GAME";
}
