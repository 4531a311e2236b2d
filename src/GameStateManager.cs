using UnityEngine;

/// <summary>
/// The signed-in player's name and picture, and the last friend picture loaded, shared by the menu
/// and the multiplayer screens.
/// </summary>
public class GameStateManager
{
	public static string Username;

	public static Texture UserTexture;

	public static Texture FriendTexture;
}
