using System.IO;
using UnityEngine;
using Xunit;

// What the Free Harbour's location (Locations/town_free) puts out at sea east of the town: a gate (J34) and the fire
// that burns ships of the Returned (J33).
public class GateTests
{
	[Fact]
	public void TheGateOpensAsTheShipComesNearAndInTheOtherPlayersGameToo()
	{
		using var anne = new GameRun();
		using var bob = new GameRun { Rooms = anne.Rooms, Seed = "11" };
		anne.Start();
		bob.Start();
		const string Join = "call H_Menu.MM_Play False;wait 2;call H_Network.RoomName Harbor;call H_Network.JoinOrCreate;wait 1;";
		const string LeaveMap = "call NEW_UI_aditional.Ship_Map_TimeGoStop_nodelegat;";
		anne.Type("call H_profile.SetName Anne;" + Join);
		// Bob waits in the harbour: his game has the gate built, closed.
		string b = bob.Type("call H_profile.SetName Bob;" + Join + LeaveMap + "wait 3;screen");
		Assert.Contains("gate 51 -24: closed", b);
		// Anne sails there on the map (short turns: a ship not heard of for 10 s is taken over by the AI) and leaves
		// it at the gate: it opens before her, and in Bob's game.
		anne.Type("mouse 1030 520 down;mouse 1030 520 up;wait 6");
		bob.Type("wait 1");
		string a = anne.Type("wait 6;" + LeaveMap + "wait 1;screen");
		b = bob.Type("wait 1;screen");
		Assert.Contains("gate 51 -24: open", a);
		Assert.Contains("gate 51 -24: open", b);
		Assert.DoesNotContain("Exception", a + b);
	}
}

public class BurningPlaceTests
{
	[Fact]
	public void TheFireBurnsAShipOfTheReturnedSailingIntoItAndSparesTheOthers()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-burn-" + System.Guid.NewGuid().ToString("N"));
		SceneBuilder.Build();
		// No ship flies the Returned's colours in the data: a hostile one of theirs (101) and a Dominion one (106)
		// sail into the fire of the harbour's location.
		Vector3 fire = Location_Load.singletone.LOAD("town_free", new Vector3(0.05f, 0f, 0f), 0f, false).GetComponentInChildren<BurnReturners>().transform.position;
		Ship Spawn(int faction, float dx)
		{
			T_Core.MySelf.InitShipAsPlayer(0, 0, 0, faction, fire.x + dx, fire.z, 0f, false, false);
			return T_Core.LastSpounedShip;
		}
		Ship returned = Spawn(101, 1.5f), dominion = Spawn(106, -1.5f);
		Ship.RecalcShipList();
		// Their hulls are set from the list's HP in their first frames.
		Engine.Frames(15, 1f / 60f);
		int r = returned.case_HP.Get(), d = dominion.case_HP.Get();
		Engine.Frames(60, 1f / 60f);
		Assert.True(returned.case_HP.Get() < r, r + " -> " + returned.case_HP.Get());
		Assert.Equal(d, dominion.case_HP.Get());
		File.Delete(PlayerPrefs.FilePath);
	}
}
