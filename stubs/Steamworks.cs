// Stand-in for the sign-in service (Steamworks): not the service itself, written from what src/ calls.
// Uname is the profile prefix of every saved key: the GAME_PROFILE environment variable if set, else "player".
using System;

public static class Steamworks
{
	public static string Uname = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PROFILE")) ? "player" : Environment.GetEnvironmentVariable("GAME_PROFILE");
}
