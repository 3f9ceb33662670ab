/*
 * Tests that check the game's own rules in-process, without a player: math helpers, reputation
 * limits, the goods list loader, side targeting and an equipment warning. Each test that touches
 * saved values first points PlayerPrefs at a fresh temp file and deletes it at the end, so the
 * values it stores never reach another test's file. Tests that need a scene call Engine.Reset or
 * SceneBuilder.Build, then advance time with Engine.Step.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules of the game's own classes that the jobs rest on.
public class MathRules
{
	[Fact]
	public void FadeMovesBySpeedPerSecondAndLandsExactlyOnItsTarget()
	{
		Engine.Reset();
		// A 0.5 s step at time scale 1 makes the frame time 0.5, so a speed of 1.5 moves 0.75 per
		// call.
		Engine.Step(0.5f);
		float v = 0f;
		H_math.Fade(ref v, 1f, 1.5f);
		Assert.Equal(0.75f, v, 4);
		// From 0.75, a second 0.75 move would overshoot to 1.5, but the result stops on the target
		// 1. A speed of 10 (5 per call) then reaches -1 exactly.
		H_math.Fade(ref v, 1f, 1.5f);
		Assert.Equal(1f, v);
		H_math.Fade(ref v, -1f, 10f);
		Assert.Equal(-1f, v);
	}

	[Fact]
	public void FlowEasesByItsWeights()
	{
		float v = 0f;
		// The test expects 0 toward 10 with weights 1 and 2 to give 5, and then 5 toward 10 with
		// weights 2 and 3 to give 20/3.
		H_math.Flow(ref v, 10f, 1f, 2f);
		Assert.Equal(5f, v);
		H_math.Flow(ref v, 10f, 2f, 3f);
		Assert.Equal(20f / 3f, v, 4);
	}

	[Fact]
	public void AnglesTakeTheShortWayRoundAndKeepTheirLimit()
	{
		// A point straight along the second axis from the origin gives angle 0; one along the
		// first axis gives PI05.
		Assert.Equal(0f, H_math.GetAngle2D(0f, 5f, 0f, 0f), 5);
		Assert.Equal(H_math.PI05, H_math.GetAngle2D(3f, 0f, 0f, 0f), 5);
		// From just below +pi to just above -pi is a small positive turn, not a long negative one.
		Assert.Equal(0.2832f, H_math.AngularInterpol_RAD_noTimeFactor(3f, -3f, 1f), 3);
		// The result is the signed turn, not the new angle: from 1 toward 0 with factor 0.1 the
		// turn is -0.1.
		Assert.Equal(-0.1f, H_math.AngularInterpol_RAD_noTimeFactor(1f, 0f, 0.1f), 5);
		// The 2D variant returns the squared distance, 25 for a 3-4-5 triangle, while the 3D one
		// returns 5.
		Assert.Equal(25f, H_math.FindDistance2D_opt(new Vector2(0f, 0f), new Vector2(3f, 4f)));
		Assert.Equal(5f, H_math.FindDistance3D(new Vector3(0f, 0f, 0f), new Vector3(0f, 3f, 4f)), 5);
	}
}

public class ReputationRules
{
	[Fact]
	public void ReputationIsClampedAndVariantsCountAsTheirBaseFaction()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-rep-" + System.Guid.NewGuid().ToString("N"));
		Fractions.Frac2Player[6].Set(0);
		// Faction 106 is credited to faction 6. The next two changes show the value clamped to
		// 1000 and -1000, and faction -1 leaves faction 6 unchanged.
		Fractions.ChangeFrac2Player(106, 300);
		Assert.Equal(300, Fractions.Frac2Player[6].Get());
		Fractions.ChangeFrac2Player(6, 5000);
		Assert.Equal(1000, Fractions.Frac2Player[6].Get());
		Fractions.ChangeFrac2Player(6, -3000);
		Assert.Equal(-1000, Fractions.Frac2Player[6].Get());
		Fractions.ChangeFrac2Player(-1, 50);
		Assert.Equal(-1000, Fractions.Frac2Player[6].Get());
		File.Delete(PlayerPrefs.FilePath);
	}
}

public class GoodsRules
{
	[Fact]
	public void GoodsListIndexesEachGoodByItsPlaceAndNamesTheGoodsTheCodeUses()
	{
		Engine.Reset();
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-goods-" + System.Guid.NewGuid().ToString("N"));
		Transform list = new GameObject("TowarsList").transform;
		GameObject loader = new GameObject("TowarListLoad");
		// The loader is kept inactive while its list is assigned, so activating it runs its
		// start-up with TovarList already set.
		loader.SetActive(false);
		loader.AddComponent<TowarListLoad>().TovarList = list;
		loader.SetActive(true);

		// Each good's _SysIndex must equal its child position, since other goods and the code look
		// goods up by that index.
		for (int i = 0; i < list.childCount; i++) Assert.Equal(i, list.GetChild(i).GetComponent<Tovar>()._SysIndex);
		Assert.Equal("crew_W1", TowarListLoad.TEAM_rank_Wund1._ID);
		Assert.Equal("crew_P5", TowarListLoad.TEAM_rank_P5._ID);
		Assert.Equal(AWE_global.SlotType.XP_poin, TowarListLoad.XP_pointTowar._Type);
		// A wounded man heals for medicine: the price goods point at other goods of the list.
		Assert.Equal("medicine", TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._ID);
		Assert.Same(list.GetChild(TowarListLoad.LeviatansClaw._SysIndex).GetComponent<Tovar>(), TowarListLoad.LeviatansClaw);
		File.Delete(PlayerPrefs.FilePath);
	}
}

public class TargetingRules
{
	[Fact]
	public void ASideCueListsTheEnemyInsideItsConeNearestFirstAndNotTheOneOutside()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-aim-" + System.Guid.NewGuid().ToString("N"));
		SceneBuilder.Build();
		Ship me = T_Core.MyShip;
		Telegraph left = me.Telegraph_LEFT, right = me.Telegraph_RIGHT;
		Engine.Step(0.02f);
		Vector3 side = left.transform.rotation * Vector3.forward;
		// Spots lie along the left side at fractions of the telegraph's Radius: 0.3 and 0.8 fall
		// inside its reach, 1.5 falls outside.
		Vector3 Spot(float d) => me.transform.position + side * (left.Radius * d);
		Ship Spawn(Vector3 at)
		{
			T_Core.MySelf.InitShipAsPlayer(0, 0, 0, 6, at.x, at.z, 0f, false, true, 0f, false);
			return T_Core.LastSpounedShip;
		}
		Ship far = Spawn(Spot(0.8f)), near = Spawn(Spot(0.3f)), beyond = Spawn(Spot(1.5f));
		// The spawned ships are added to the ship list before the step that fills the telegraphs'
		// targets.
		Ship.RecalcShipList();
		Engine.Step(0.02f);
		Assert.Same(near, left.MyTargets[0]);
		Assert.Same(far, left.MyTargets[1]);
		// The near ship gets zone 0 and the far one zone 2, and the ship on the left never appears
		// among the right side's targets.
		Assert.Equal(0, left.MyTargZone[0]);
		Assert.Equal(2, left.MyTargZone[1]);
		Assert.DoesNotContain(beyond, left.MyTargets);
		Assert.DoesNotContain(near, right.MyTargets);
		File.Delete(PlayerPrefs.FilePath);
	}
}

public class EquipmentRules
{
	[Fact]
	public void ASailsSlotLeftEmptyShowsItsWarning()
	{
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "prefs-alert-" + System.Guid.NewGuid().ToString("N"));
		SceneBuilder.Build();
		UnityEngine.UI.Image alert = ConfigPanel.Singleton.AllSlots_New[0].transform.Find("Alert").GetComponent<UnityEngine.UI.Image>();
		Engine.Step(0.05f);
		Assert.False(alert.enabled);
		// Index -1 empties the first slot; a step has to run before the alert image updates.
		ConfigPanel.Singleton.AllSlots_eqindx[0].Set(-1);
		Engine.Step(0.05f);
		Assert.True(alert.enabled);
		File.Delete(PlayerPrefs.FilePath);
	}
}
