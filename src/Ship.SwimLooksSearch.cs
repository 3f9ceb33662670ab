/*
 * Runs a ship's per-frame float and move logic, decides when it is defeated, and applies what
 * follows, plus setters for flags, emblem, hull colour and decorations, scans of ShipsArray for
 * other ships, and a rebuild of artefact models. CheckForDestroing_And_SWIM is the core: on the
 * frame DEFEATED first turns true it hands out kill rewards, faction points, event counters and
 * loot for a beaten AI ship, or respawn, money and cargo losses for the player. On later frames it
 * takes the sinking branch instead. While not defeated it bobs the hull on sampled sea heights and
 * drives it with forces and torque. Both branches share the height and bounce arrays, sinkin,
 * smoothMID and the WavesRotation angles.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour
{
    public void CheckForDestroing_And_SWIM()
    {
        // The Rigidbody is fetched on every call; both the sinking and the swimming branch move
        // the ship through body.MovePosition.
        Rigidbody body = gameObject.GetComponent<Rigidbody>();

        if (!DEFEATED)
        {
            // A hull at zero or below defeats any ship, whatever the crew count.
            if (case_HP.Get() <= 0)
            {
                DEFEATED = true;
            }
            // Losing the whole crew only defeats the ship when it has a positive crew maximum and
            // the fight UI is open.
            if (team_HP.Get() <= 0 && Max_HP_team.Get() > 0 && NEW_UI_aditional.singletne.UI_fight.activeSelf)
            {
                DEFEATED = true;
            }
            // This block runs only on the frame DEFEATED flips to true, because the outer check
            // sends every later frame to the sinking branch.
            if (DEFEATED)
            {
                BoardingArea1.SetActive(false);
                BoardingArea2.SetActive(false);
                // The damage view is refreshed right after the boarding areas are disabled, so it
                // already reflects the defeated state.
                RefreshShipDamageView();

                //A ship that lost its crew is captured, not sunk
                if (!(team_HP.Get() <= 0 && Max_HP_team.Get() > 0))
                {
                    // Only a ship whose hull broke gets this first sinkin nudge and the sinking
                    // and explosion effects; a ship defeated through crew loss alone keeps sinkin
                    // at its current value.
                    sinkin += 0.02f * Time.deltaTime;
                    T_Core.MySelf.PutSinkin(MyTransform.position);
                    T_Core.MySelf.PutEpicBoom(MyTransform.position + new Vector3(0f, 0.1f, 0f));
                }

                if (!is_Me)
                {
                    // Kill counting needs FracIndex of 100 or more and a ship not yet looted;
                    // AlreadyLooted is set further down, so on the same defeat both this block and
                    // the loot drop run.
                    if (!AlreadyLooted && FracIndex >= 100)
                    {
                        Journal.Stat_Kills += 1;
                        bool killedByPlayer = lastHitedBy == T_Core.MyShip;
                        int playerFraction = T_Core.MyShip.FracIndex;
                        // The victim counts as the player's side when its FracIndex equals the
                        // player's index or the player's plus 100 or 200; e.g. player 5 matches 5,
                        // 105 and 205. Killing such a ship costs frac_points plus
                        // frac_points_allay with the victim's fraction.
                        if (playerFraction == FracIndex || playerFraction == FracIndex - 100 || playerFraction == FracIndex - 200)
                        {
                            if (killedByPlayer)
                            {
                                Fractions.ChangeFrac2Player(ParamsLink.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
                            }
                        }
                        else if (killedByPlayer)
                        {
                            // Killing a ship of another side costs frac_points with the victim's
                            // fraction and, unless that fraction is 1, gives frac_points_allay to
                            // the player's own fraction.
                            Fractions.ChangeFrac2Player(ParamsLink.Fraction, -AdvCnfg.frac_points);
                            if (ParamsLink.Fraction != 1)
                            {
                                Fractions.ChangeFrac2Player(playerFraction, AdvCnfg.frac_points_allay);
                            }
                        }
                        // XP is granted only for the player's own kills and only when the ship's
                        // parameters carry a non-zero XP_and_POP value.
                        if (killedByPlayer && ParamsLink.XP_and_POP != 0)
                        {
                            ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, ParamsLink.XP_and_POP, 0, false, true);
                            H_Notify.AddNotify(H_Notify.singletone.XP_Icon, 4f, false, "+" + ParamsLink.XP_and_POP + " ", false, false, true);
                        }

                        //Count the kill for every running event waiting for it
                        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
                        {
                            // Events whose ENABLE flag is not 1 are not advanced.
                            if (newEvent.ENABLE.Get() != 1)
                            {
                                continue;
                            }
                            // The scan starts at the event's current step EXE; a WAIT on that step
                            // is stepped over, but a later DO or WAIT ends the scan, so only
                            // commands before the next blocking step can take the kill.
                            int start = newEvent.EXE.Get();
                            for (int step = start; step < newEvent.SCR.Length; step++)
                            {
                                if (step == start && newEvent.SCR[step].WAIT)
                                {
                                    continue;
                                }
                                if (newEvent.SCR[step].DO || newEvent.SCR[step].WAIT)
                                {
                                    break;
                                }
                                // Command 29 counts kills of one fraction, or of any fraction when
                                // its first parameter is -1; the first matching step gets one more
                                // in param_int_save and the scan stops, so each event counts this
                                // kill at most once.
                                if (newEvent.SCR[step].cmd == 29 && (newEvent.SCR[step].param_int[0] == -1 || ParamsLink.Fraction == newEvent.SCR[step].param_int[0]))
                                {
                                    newEvent.SCR[step].param_int_save += 1;
                                    break;
                                }
                            }
                        }

                        if (InitedFromHere != null && InitedFromHere.ENABLE.Get() == 1)
                        {
                            int current = InitedFromHere.EXE.Get();
                            // The event that spawned this ship gets a count only when its next
                            // step exists and is command 7; the length check keeps current + 1
                            // inside SCR.
                            if (current + 1 < InitedFromHere.SCR.Length && InitedFromHere.SCR[current + 1].cmd == 7)
                            {
                                InitedFromHere.SCR[current + 1].param_int_save += 1;
                            }
                        }
                    }

                    if (LootLink != null && (is_Me || !AlreadyLooted))
                    {
                        // Setting AlreadyLooted here keeps the drop and the kill counting above
                        // from repeating if this ship is defeated again.
                        AlreadyLooted = true;
                        // Random.Range with ints excludes its upper bound, so CaseIndex 0 to 1
                        // gives a spread of 1 or 2, 2 to 3 gives 2 or 3, 4 to 5 gives 3 or 4, 6 to
                        // 8 gives 4 or 5, and anything above 8 keeps 1.
                        int lootSpread = 1;
                        if (ParamsLink.CaseIndex <= 1)
                        {
                            lootSpread = Random.Range(1, 3);
                        }
                        else if (ParamsLink.CaseIndex <= 3)
                        {
                            lootSpread = Random.Range(2, 4);
                        }
                        else if (ParamsLink.CaseIndex <= 5)
                        {
                            lootSpread = Random.Range(3, 5);
                        }
                        else if (ParamsLink.CaseIndex <= 8)
                        {
                            lootSpread = Random.Range(4, 6);
                        }

                        int dropped = 0;
                        for (int i = 0; i < LootLink.TowarIndex.Length; i++)
                        {
                            // Entries whose LootSolver flag is false drop nothing and are not
                            // counted.
                            if (!LootSolver[i])
                            {
                                continue;
                            }
                            int amount = Mathf.RoundToInt(Random.Range(LootLink.TowarMin[i], LootLink.TowarMax[i]));
                            // Items with a chance of 100 or more get the player's loot-search
                            // bonus as a percentage: an amount of 20 with __LootSearching 15
                            // becomes 20 + round(3) = 23.
                            if (LootLink.TowarChance[i] >= 100)
                            {
                                amount += Mathf.RoundToInt(amount / 100f * ConfigPanel.__LootSearching);
                            }
                            // dropped is raised before the call, so the flag passed to Put_PickUp
                            // turns true from pickup number lootSpread + 1 on; with a spread of 2
                            // the third and later pickups get true.
                            dropped++;
                            // Each pickup lands within plus or minus 0.25 times lootSpread of the
                            // wreck on x and z, so larger hulls scatter loot wider.
                            Vector3 offset = new Vector3(Random.Range(-0.25f, 0.25f), 0f, Random.Range(-0.25f, 0.25f)) * lootSpread;
                            T_Core.MySelf.Put_PickUp(MyTransform.position + offset, LootLink.TowarIndex[i], amount, dropped > lootSpread, null);
                        }
                    }
                }
                else
                {
                    // This branch is the player's own defeat; first-person view is left before any
                    // map change.
                    if (Auto_camera.FirstPerson)
                    {
                        H_camera.CurCamera.Exit_firstPerson();
                    }

                    // A Respoun_Map of -1 leaves the ship where it sank; otherwise it is moved to
                    // the configured respawn point.
                    if (AdvCnfg.Respoun_Map != -1)
                    {
                        // Before a different map is loaded, the current map's start coordinates
                        // are saved under keys that end in that map's number.
                        if (AdvCnfg.Respoun_Map != NewGlobalMap.CurrentMapNumber)
                        {
                            H_Core.SAVE_float("shpcrdXX" + NewGlobalMap.CurrentMapNumber.ToString(), MapLoader.Ship_StartX);
                            H_Core.SAVE_float("shpcrdYY" + NewGlobalMap.CurrentMapNumber.ToString(), MapLoader.Ship_StartY);
                            MapLoader.singletone.LOAD_MAP(AdvCnfg.Respoun_Map);
                        }
                        Vector3 respawnPoint = new Vector3(AdvCnfg.Respoun_X, 0f, AdvCnfg.Respoun_Y);
                        NewGlobalMap.singletone.ShipPoint.position = respawnPoint;
                        NewGlobalMap.singletone.ShipPointVirtual = respawnPoint;
                        NewGlobalMap.singletone.SaveShipCoord(NewGlobalMap.CurrentMapNumber);
                    }

                    AdvCnfg.RequirePortEnter = true;
                    NewGlobalMap.AnyMapMovement = true;
                    Journal.Stat_Lose += 1;

                    //Lose a share of the money
                    int money = ConfigPanel.Piastr.Get();
                    // The loss is a percentage of the current money, rounded: 1000 piastres with
                    // LosePiaPerc 10 lose 100.
                    int lostMoney = Mathf.RoundToInt(money * 0.01f * AdvCnfg.LosePiaPerc);
                    ConfigPanel.ChangePiastr(-lostMoney);
                    if (lostMoney != 0)
                    {
                        H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 10f, false, (-lostMoney).ToString(), false, true, false);
                    }

                    //Lose a third of every cargo that is lost on defeat
                    for (int slot = 0; slot < ConfigPanel.Unvrs_item_Count.Length; slot++)
                    {
                        // Only slots holding a positive count whose Where value is 0 are checked;
                        // all other slots keep their cargo.
                        if (ConfigPanel.Unvrs_item_Count[slot].Get() <= 0 || ConfigPanel.Unvrs_item_Where[slot].Get() != 0)
                        {
                            continue;
                        }
                        int towarIndex = ConfigPanel.Unvrs_item_Towar[slot].Get();
                        // A negative goods index is skipped before it could be used as a child
                        // index of TowarsList.
                        if (towarIndex < 0)
                        {
                            continue;
                        }
                        Tovar tovar = ConfigPanel.Singleton.TowarsList.GetChild(towarIndex).GetComponent<Tovar>();
                        if (tovar._LostOnDefeat)
                        {
                            // Integer division loses a third rounded down: 7 items lose 2, while 1
                            // or 2 items lose nothing and show no notice.
                            int lostCount = ConfigPanel.Unvrs_item_Count[slot].Get() / 3;
                            if (lostCount != 0)
                            {
                                ConfigPanel.DecTowarUNIVERSAL(towarIndex, lostCount, 0);
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(tovar), 10f, false, (-lostCount).ToString(), false, true, false);
                            }
                        }
                    }
                    NewGlobalMap.ClearMapTrack();
                }
            }
        }
        else
        {
            //Sinking
            if (case_HP.Get() <= 0 || is_Me)
            {
                // sinkin grows by 0.02 per second only for a broken hull or for the player, so a
                // ship captured through crew loss stays afloat.
                sinkin += 0.02f * Time.deltaTime;
            }
            Vector3 newPosition = body.position;
            // The probes reach halfLength ahead and 0.1 further astern; CaseIndex 4 gives 0.55
            // forward and 0.65 back, with side probes 0.22 to each side.
            float halfLength = 0.45f + ParamsLink.CaseIndex * 0.025f;
            Vector3 center = transform.position;
            Vector3 back = center - transform.forward * (halfLength + 0.1f);
            Vector3 front = center + transform.forward * halfLength;
            Vector3 left = center - transform.right * 0.22f;
            Vector3 right = center + transform.right * 0.22f;
            // Every sampled sea height is lowered by sinkin, so the targets the probes chase fall
            // as the ship sinks.
            height[0] = SeaHeightGrid.singletone.GetDepth_Point(center.x, center.z) + 0.025f - sinkin;
            height[1] = SeaHeightGrid.singletone.GetDepth_Point(back.x, back.z) + 0.025f - sinkin;
            height[2] = SeaHeightGrid.singletone.GetDepth_Point(front.x, front.z) + 0.025f - sinkin;
            height[3] = SeaHeightGrid.singletone.GetDepth_Point(left.x, left.z) + 0.025f - sinkin;
            height[4] = SeaHeightGrid.singletone.GetDepth_Point(right.x, right.z) + 0.025f - sinkin;
            // Each probe is a simple spring with position in x and velocity in y: below its target
            // it speeds up by 0.3 per second and keeps 60% of its speed on crossing; above it
            // falls by 0.4 per second and keeps 30% on crossing.
            for (int i = 0; i < 5; i++)
            {
                if (bounce[i].x < height[i])
                {
                    bounce[i].y += Time.deltaTime * 0.3f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x >= height[i])
                    {
                        bounce[i].y *= 0.6f;
                    }
                }
                else
                {
                    bounce[i].y -= Time.deltaTime * 0.4f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x < height[i])
                    {
                        bounce[i].y *= 0.3f;
                    }
                }
            }
            // The hull height is set straight to the mean of the five probes, with no smoothing
            // while sinking.
            float mid = (bounce[0].x + bounce[1].x + bounce[2].x + bounce[3].x + bounce[4].x) * 0.2f;
            if (Auto_camera.FirstPerson && is_Me)
            {
                mid += 0.035f;
            }
            newPosition.y = mid;
            body.MovePosition(newPosition);

            // Pitch comes from the bow and stern probes over the span halfLength * 2 + 0.1 between
            // them, with heights scaled by 0.6, converted to degrees.
            WavesRotationX = H_math.GetAngle2D(halfLength * 2f + 0.1f, bounce[2].x * 0.6f, 0f, bounce[1].x * 0.6f) * Mathf.Rad2Deg;
            // Roll uses the side probes 0.44 apart and is eased through Flow rather than set
            // directly.
            float sideAngle = H_math.GetAngle2D(bounce[4].x * 0.3f, 0.44f, bounce[3].x * 0.3f, 0f) * Mathf.Rad2Deg;
            H_math.Flow(ref WavesRotationY, sideAngle, 1, 2);
            // Hull type 8 always gets a fixed 90 degree pitch and no roll.
            if (ParamsLink.CaseIndex == 8)
            {
                WavesRotationX = 90f;
                WavesRotationY = 0f;
            }
            float swing = Mathf.Sin(Waves) * (Ship_CurrentSpeed + 0.3f);
            MyVisualTransform.localRotation = Quaternion.Euler(WavesRotationX + swing, 0f, swing * 0.2f);
            // The extra tilt grows with sinkin, scaled by SinkinFront and SinkinLeft; none is
            // added while swimming.
            MyNewVisualTransform.localRotation = Quaternion.Euler(sinkin * SinkinFront * 20f, -sinkin * SinkinLeft * 20f, -RotationAngular + WavesRotationY);

            // At 0.02 per second, hull type 8 is removed after about 142 seconds of sinking
            // (2.85), other AI ships after about 42 seconds (0.85), and the player reaches the map
            // at about 15 seconds (0.3).
            if (ParamsLink.CaseIndex == 8)
            {
                if (sinkin > 2.85f)
                {
                    if (MyMarker != null)
                    {
                        Destroy(MyMarker);
                    }
                    Destroy(gameObject);
                }
            }
            else if (is_Me && sinkin > 0.3f || !is_Me && sinkin > 0.85f)
            {
                if (is_Me)
                {
                    // Once the map is shown, the callback clears the open world and shows the loss
                    // message.
                    H_Core.H_delegate onMapShown = () =>
                    {
                        NewGlobalMap.singletone.ClearOpenWorld();
                        H_Message.ShowMessage("loser_text", "ok", null);
                    };
                    NewGlobalMap.singletone.ShowMap(true, onMapShown, false);
                }
                else
                {
                    // The map marker is destroyed together with the ship so no marker is left
                    // behind.
                    if (MyMarker != null)
                    {
                        Destroy(MyMarker);
                    }
                    Destroy(gameObject);
                }
            }
        }

        // Swimming runs in the same call as the defeat check; on the frame a ship is defeated it
        // is skipped, and the sinking branch takes over next frame.
        if (!DEFEATED)
        {
            //Swimming
            sinkin = 0f;
            Vector3 newPosition = body.position;
            float halfLength = 0.45f + ParamsLink.CaseIndex * 0.025f;
            Vector3 center = transform.position;
            Vector3 back = center - transform.forward * (halfLength + 0.1f);
            Vector3 front = center + transform.forward * halfLength;
            Vector3 left = center - transform.right * 0.22f;
            Vector3 right = center + transform.right * 0.22f;
            // Four extra probes at half distance give a second, shorter baseline for pitch and
            // roll.
            Vector3 nearBack = center - transform.forward * (halfLength + 0.1f) * 0.5f;
            Vector3 nearFront = center + transform.forward * halfLength * 0.5f;
            Vector3 nearLeft = center - transform.right * 0.11f;
            Vector3 nearRight = center + transform.right * 0.11f;
            // While afloat the heights are not lowered, since sinkin was reset to zero above.
            height[0] = SeaHeightGrid.singletone.GetDepth_Point(center.x, center.z) + 0.025f;
            height[1] = SeaHeightGrid.singletone.GetDepth_Point(back.x, back.z) + 0.025f;
            height[2] = SeaHeightGrid.singletone.GetDepth_Point(front.x, front.z) + 0.025f;
            height[3] = SeaHeightGrid.singletone.GetDepth_Point(left.x, left.z) + 0.025f;
            height[4] = SeaHeightGrid.singletone.GetDepth_Point(right.x, right.z) + 0.025f;
            height[5] = SeaHeightGrid.singletone.GetDepth_Point(nearBack.x, nearBack.z) + 0.025f;
            height[6] = SeaHeightGrid.singletone.GetDepth_Point(nearFront.x, nearFront.z) + 0.025f;
            height[7] = SeaHeightGrid.singletone.GetDepth_Point(nearLeft.x, nearLeft.z) + 0.025f;
            height[8] = SeaHeightGrid.singletone.GetDepth_Point(nearRight.x, nearRight.z) + 0.025f;
            for (int i = 0; i < 9; i++)
            {
                if (bounce[i].x < height[i])
                {
                    bounce[i].y += Time.deltaTime * 0.3f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x >= height[i])
                    {
                        bounce[i].y *= 0.6f;
                    }
                }
                else
                {
                    bounce[i].y -= Time.deltaTime * 0.4f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x < height[i])
                    {
                        bounce[i].y *= 0.3f;
                    }
                }
            }
            // The height averages the eight outer and near probes and leaves out the centre probe
            // 0, dividing by 8.
            float mid = (bounce[1].x + bounce[2].x + bounce[3].x + bounce[4].x + bounce[5].x + bounce[6].x + bounce[7].x + bounce[8].x) * 0.125f;
            // The player's hull is raised by 0.035 while the skill panel is open, in first person,
            // or while boarding.
            if ((NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || Auto_camera.FirstPerson || UnderAbordage != null) && is_Me)
            {
                mid += 0.035f;
            }
            if (!is_Me && UnderAbordage != null && UnderAbordage.is_Me)
            {
                // An AI ship boarded by the player is pulled 90% of the way to the player's
                // height: own 0.1 and player 0.2 give (0.1 + 1.8) * 0.1 = 0.19.
                mid = (mid + UnderAbordage.transform.position.y * 9f) * 0.1f;
            }
            // Both ships in a player boarding use the AI ship's CaseIndex and the same WasShip, so
            // they get equal and opposite shifts; WasShip 2 and CaseIndex 3 give a shift of -6,
            // raising the player by 0.138 and lowering the AI ship by 0.138.
            if (UnderAbordage != null && (is_Me || UnderAbordage.is_Me))
            {
                float boardingShift;
                if (is_Me)
                {
                    boardingShift = -ConfigPanel.WasShip - (UnderAbordage.ParamsLink.CaseIndex + 1f);
                }
                else
                {
                    boardingShift = -ConfigPanel.WasShip - (ParamsLink.CaseIndex + 1f);
                }
                if (is_Me)
                {
                    mid -= boardingShift * 0.023f;
                }
                else
                {
                    mid += boardingShift * 0.023f;
                }
            }
            // Unlike sinking, the swimming height is eased through smoothMID so the hull does not
            // jump.
            H_math.Flow(ref smoothMID, mid, 2, 3);
            newPosition.y = smoothMID;
            body.MovePosition(newPosition);

            // Near pitch uses halfLength + 0.05, half the full span, to match the near probes
            // placed at half distance.
            float pitchFar = H_math.GetAngle2D(halfLength * 2f + 0.1f, bounce[2].x * 0.6f, 0f, bounce[1].x * 0.6f) * Mathf.Rad2Deg;
            float pitchNear = H_math.GetAngle2D(halfLength + 0.05f, bounce[6].x * 0.6f, 0f, bounce[5].x * 0.6f) * Mathf.Rad2Deg;
            float rollFar = H_math.GetAngle2D(bounce[4].x * 0.3f, 0.44f, bounce[3].x * 0.3f, 0f) * Mathf.Rad2Deg;
            float rollNear = H_math.GetAngle2D(bounce[8].x * 0.3f, 0.22f, bounce[7].x * 0.3f, 0f) * Mathf.Rad2Deg;
            // While the player boards or has the skill panel open, pitch is (far + near + 180) / 4
            // instead of their mean, so level water gives 45 degrees instead of 0, and roll takes
            // half the summed angles instead of a tenth.
            if (is_Me && (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || UnderAbordage != null) || UnderAbordage != null && UnderAbordage.is_Me)
            {
                WavesRotationX = (pitchFar + pitchNear + 180f) * 0.25f;
                H_math.Flow(ref WavesRotationY, (rollFar + rollNear) * 0.5f, 1, 2);
            }
            else
            {
                WavesRotationX = (pitchFar + pitchNear) * 0.5f;
                H_math.Flow(ref WavesRotationY, (rollFar + rollNear) * 0.1f, 1, 2);
            }
            if (ParamsLink.CaseIndex == 8)
            {
                WavesRotationX = 90f;
                WavesRotationY = 0f;
            }

            // For the player, speed scales with __Speed, sail efficiency and the cargo multiplier;
            // __Speed 10, Efective_Parus 1 and GRUZOPODJOMmul 1 give 10 * 1.0 * 0.07 = 0.7, and
            // rabbit above 100 adds 5 to __Speed. AI ships use Base_Speed * 0.07.
            float speed = Ship_CurrentSpeed;
            if (is_Me)
            {
                if (Journal.rabbit > 100)
                {
                    speed *= (ConfigPanel.__Speed + 5f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
                }
                else
                {
                    speed *= ConfigPanel.__Speed * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
                }
            }
            else
            {
                speed *= ParamsLink.Base_Speed * 0.07f;
            }
            // Freeze and slow stack by multiplying, so both together leave 6% of the speed.
            if (debuf_P_freez)
            {
                speed *= 0.1f;
            }
            if (debuf_P_slow)
            {
                speed *= 0.6f;
            }

            // The wind angle in degrees is taken from the ship's position as x + z, so it changes
            // as the ship moves.
            float windDirection = transform.position.x + transform.position.z;
            // Alignment is 1 when the heading equals the wind angle and 0 when opposite;
            // windAffect then runs from 0.6 to 1.1, e.g. a 90 degree difference gives 0.5 and
            // 0.85.
            float windAlignment = 1f - Mathf.Abs(Mathf.DeltaAngle(Ship_RotationCurr360, windDirection)) / 180f;
            float windAffect = 1f - windAlignment * 0.5f + 0.1f;
            if (is_Me)
            {
                NewControlling.Player_Wind_Affect_keeper = windAffect;
            }

            // The 0.3 term lets a stopped ship still turn at 30% of its turn input.
            float turn = Ship_RotationChange * (Ship_CurrentSpeed * 0.7f + 0.3f);
            // The modes are exclusive and checked in order: a ship held by OctoOnMe turns at 0.8
            // and is pushed with factor 5, an active speed artefact turns at 10 and pushes with
            // 87, and otherwise 7.25 and 25 apply.
            if (OctoOnMe != null)
            {
                if (is_Me)
                {
                    turn *= ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                }
                else
                {
                    turn *= ParamsLink.Base_Maneur * 0.1f;
                }
                turn *= 0.8f;
                // Thrust is applied along the body's local negative z axis as acceleration, scaled
                // by deltaTime and windAffect.
                body.AddRelativeForce(0f, 0f, -speed * Time.deltaTime * 5f * windAffect, ForceMode.Acceleration);
            }
            else if (Artef_speedUP > 0f)
            {
                if (is_Me)
                {
                    turn *= ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                }
                else
                {
                    turn *= ParamsLink.Base_Maneur * 0.1f;
                }
                turn *= 10f;
                body.AddRelativeForce(0f, 0f, -speed * Time.deltaTime * 87f * windAffect, ForceMode.Acceleration);
            }
            else
            {
                if (is_Me)
                {
                    if (Journal.rabbit > 100)
                    {
                        turn *= (ConfigPanel.__Maneur + 2) * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                    }
                    else
                    {
                        turn *= ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
                    }
                }
                else
                {
                    turn *= ParamsLink.Base_Maneur * 0.1f;
                }
                turn *= 7.25f;
                body.AddRelativeForce(0f, 0f, -speed * Time.deltaTime * 25f * windAffect, ForceMode.Acceleration);
            }
            // A ship in a boarding gets no turning torque, and the rotor artefact's spin is
            // withheld too.
            if (UnderAbordage == null)
            {
                body.AddRelativeTorque(0f, turn * Time.deltaTime, 0f, ForceMode.Acceleration);
            }
            if (Artef_Rotor > 0f && UnderAbordage == null)
            {
                body.AddRelativeTorque(0f, 24f * Time.deltaTime, 0f, ForceMode.Acceleration);
            }

            // The heading in degrees is turned into radians and wrapped into (0, H_math.PI2]; a
            // heading of exactly 0 becomes H_math.PI2.
            Ship_RotationCurr360 = MyTransform.rotation.eulerAngles.y;
            Ship_RotationCurr = Ship_RotationCurr360 / 180f * H_math.PI;
            if (Ship_RotationCurr > H_math.PI2)
            {
                Ship_RotationCurr -= H_math.PI2;
            }
            if (Ship_RotationCurr <= 0f)
            {
                Ship_RotationCurr += H_math.PI2;
            }
            if (Ship_RotationCurr > H_math.PI2)
            {
                Ship_RotationCurr -= H_math.PI2;
            }
            if (Ship_RotationCurr <= 0f)
            {
                Ship_RotationCurr += H_math.PI2;
            }

            float swing = Mathf.Sin(Waves) * (Ship_CurrentSpeed + 0.3f);
            MyVisualTransform.localRotation = Quaternion.Euler(WavesRotationX + swing, 0f, swing * 0.2f);
            MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, -RotationAngular + WavesRotationY);
        }

        // A defeated ship's map marker is removed on every call that finds it still present.
        if (DEFEATED && MyMarker != null)
        {
            Destroy(MyMarker);
        }
    }

    /// <summary>
    /// Ships with at most one shoot point get no flags. Up to three offsets of 100 are removed for
    /// display, so 215 shows flag 15. With frac the full index goes into FracIndex and the map
    /// marker flags, and only FlagsArray[1] shows the reduced flag; otherwise FlagIndex changes and
    /// every flag but the second shows it. Nothing changes for a negative index or the one already
    /// set.
    /// </summary>
    public void SetFlag(int index, bool frac = false)
    {
        if (MyShootPoints.childCount <= 1)
        {
            return;
        }
        int flag = index;
        if (flag >= 100)
        {
            flag -= 100;
        }
        if (flag >= 100)
        {
            flag -= 100;
        }
        if (flag >= 100)
        {
            flag -= 100;
        }
        if ((frac && FracIndex != index || !frac && FlagIndex != index) && index >= 0)
        {
            if (frac)
            {
                FracIndex = index;
            }
            if (frac && is_Me)
            {
                NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(index);
                NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(index);
            }
            if (!frac)
            {
                FlagIndex = index;
            }
            for (int i = 0; i < FlagsArray.Length; i++)
            {
                //The second flag shows the fraction, all others the own flag
                if (i == 1 && frac)
                {
                    FlagsArray[i].SetFlag(flag);
                }
                else if (!frac && i != 1)
                {
                    FlagsArray[i].SetFlag(flag);
                }
            }
        }
    }

    /// <summary>
    /// The emblem texture goes into the standard shader's _DetailAlbedoMap slot, on the cloth sail
    /// renderer when there is one and on ParusesModel otherwise; repeating the current index or
    /// passing a negative one does nothing.
    /// </summary>
    public void SetHerb(int index)
    {
        if (HerbIndex != index && index >= 0)
        {
            HerbIndex = index;
            if (ParusesModelCloth != null)
            {
                ParusesModelCloth.material.SetTexture("_DetailAlbedoMap", ConfigPanel.Singleton.HerbListIconsAsTextures[index]);
            }
            else
            {
                ParusesModel.material.SetTexture("_DetailAlbedoMap", ConfigPanel.Singleton.HerbListIconsAsTextures[index]);
            }
        }
    }

    /// <summary>
    /// The hull material is taken from T_Core's case materials and set both on the hull renderer
    /// three children deep and on the NotFirstPerson renderer when that exists.
    /// </summary>
    public void SetCaseColor(int index)
    {
        if (CaseColor != index && index >= 0)
        {
            CaseColor = index;
            transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Renderer>().material = T_Core.MySelf.Ship_Cases_Mtrl[CaseColor];
            if (NotFirstPerson != null)
            {
                NotFirstPerson.GetComponent<Renderer>().material = T_Core.MySelf.Ship_Cases_Mtrl[CaseColor];
            }
        }
    }

    /// <summary>
    /// Only the entry matching index stays active, so a negative or too large index hides all of
    /// them. On AI ships other than the player, the other entries are destroyed, keeping only the
    /// chosen one. The other Decor setters below follow the same pattern for their arrays.
    /// </summary>
    public void SetDecor_Aura(int index)
    {
        if (DecoInx_Aura != index)
        {
            for (int i = 0; i < Decor_AURA.Length; i++)
            {
                Decor_AURA[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI)
                {
                    Destroy(Decor_AURA[i]);
                }
            }
            DecoInx_Aura = index;
        }
    }

    public void SetDecor_Water(int index)
    {
        if (DecoInx_Watr != index)
        {
            for (int i = 0; i < Decor_WATR.Length; i++)
            {
                Decor_WATR[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI)
                {
                    Destroy(Decor_WATR[i]);
                }
            }
            DecoInx_Watr = index;
        }
    }

    public void SetDecor_Patch(int index)
    {
        if (DecoInx_Path != index)
        {
            for (int i = 0; i < Decor_PTCH.Length; i++)
            {
                Decor_PTCH[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI)
                {
                    Destroy(Decor_PTCH[i]);
                }
            }
            DecoInx_Path = index;
        }
    }

    public void SetDecor_Bort(int index)
    {
        if (DecoInx_Bort != index)
        {
            for (int i = 0; i < Decor_BORT.Length; i++)
            {
                Decor_BORT[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI)
                {
                    Destroy(Decor_BORT[i]);
                }
            }
            DecoInx_Bort = index;
        }
    }

    public void SetDecor_Nose(int index)
    {
        if (DecoInx_Nose != index)
        {
            for (int i = 0; i < Decor_NOSE.Length; i++)
            {
                Decor_NOSE[i].SetActive(index == i);
                if (!is_Me && index != i && is_AI)
                {
                    Destroy(Decor_NOSE[i]);
                }
            }
            DecoInx_Nose = index;
        }
    }

    /// <summary>
    /// Other ships count as enemies only when their FracIndex differs by more than 50: 105 against
    /// 5 is an enemy, 105 against 120 is not. minDst works as a radius that shrinks to each closer
    /// hit, so the nearest one ends up in NearestEnemyShip. If none is in range it stays null and
    /// NearestEnemyShip_dst keeps its old value.
    /// </summary>
    public void FindNearesShip(bool AlsoSearchTowersAndForts, float minDst = 110f, bool IgnoreOctopused = false, bool SearchEscaped = false)
    {
        NearestEnemyShip = null;
        foreach (GameObject shipObject in ShipsArray)
        {
            if (shipObject == gameObject || !shipObject.activeInHierarchy)
            {
                continue;
            }
            Ship other = shipObject.GetComponent<Ship>();
            if (!SearchEscaped && other.ESC_SURREND)
            {
                continue;
            }
            if (other.DEFEATED || Mathf.Abs(FracIndex - other.FracIndex) <= 50)
            {
                continue;
            }
            if (other.IsTower && !AlsoSearchTowersAndForts)
            {
                continue;
            }
            if (IgnoreOctopused && other.OctoOnMe != null)
            {
                continue;
            }
            float distance = H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(shipObject.transform.position.x, shipObject.transform.position.z));
            if (distance < minDst)
            {
                minDst = distance;
                NearestEnemyShip = other;
                NearestEnemyShip_dst = minDst;
            }
        }
    }

    /// <summary>
    /// Returns the first non-tower ship in ShipsArray order at minDst or farther, not the farthest
    /// one; defeat and faction are not checked.
    /// </summary>
    public GameObject FindFarShip(float minDst = 110f)
    {
        foreach (GameObject shipObject in ShipsArray)
        {
            if (shipObject != gameObject && shipObject.activeInHierarchy && !shipObject.GetComponent<Ship>().IsTower)
            {
                float distance = H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(shipObject.transform.position.x, shipObject.transform.position.z));
                if (distance >= minDst)
                {
                    return shipObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first non-AI ally within minDst in array order, not the nearest. Allies need a
    /// FracIndex difference below 50, so a difference of exactly 50 counts as neither ally nor
    /// enemy.
    /// </summary>
    public Ship FindNearesAllay(float minDst = 110f)
    {
        foreach (GameObject shipObject in ShipsArray)
        {
            if (shipObject == gameObject || !shipObject.activeSelf)
            {
                continue;
            }
            Ship other = shipObject.GetComponent<Ship>();
            if (Mathf.Abs(FracIndex - other.FracIndex) < 50 && !other.is_AI && !other.DEFEATED && !other.ESC_SURREND)
            {
                float distance = H_math.FindDistance2D_opt(new Vector2(MyTransform.position.x, MyTransform.position.z), new Vector2(shipObject.transform.position.x, shipObject.transform.position.z));
                if (distance < minDst)
                {
                    return other;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Only slots whose artefact changed since the last call are rebuilt. The matching Tovar is
    /// found by its universal index among artefact goods. The old model is destroyed at once before
    /// the new prefab, indexed by artefact value minus 1, is placed at the slot's anchor and
    /// parented to MyVisualTransform so it follows the hull's tilt. CheckArtefactEnabing runs even
    /// when nothing changed.
    /// </summary>
    public void ResetMyArtefacts()
    {
        for (int i = 0; i < ArtefactsLimit; i++)
        {
            if (WasArtefactOnBoard[i] == ArtefactOnBoard[i])
            {
                continue;
            }
            if (ArtefactOnBoard[i] != 0)
            {
                for (int j = 0; j < ConfigPanel.Singleton.TowarsList.childCount; j++)
                {
                    Tovar tovar = ConfigPanel.Singleton.TowarsList.GetChild(j).GetComponent<Tovar>();
                    if (tovar._Type == AWE_global.SlotType.Artefact && tovar._UnvrsalSysIndex == ArtefactOnBoard[i])
                    {
                        ArtefactTovar[i] = tovar;
                        break;
                    }
                }
            }
            if (ArtefactGO[i] != null)
            {
                DestroyImmediate(ArtefactGO[i]);
                ArtefactGO[i] = null;
            }
            WasArtefactOnBoard[i] = ArtefactOnBoard[i];
            if (ArtefactOnBoard[i] != 0 && ArtefactPlacingGO != null)
            {
                ArtefactGO[i] = Instantiate(T_Core.MySelf.Pref_Artefacts[ArtefactOnBoard[i] - 1], ArtefactPlacingGO.GetChild(i).position, MyTransform.rotation) as GameObject;
                ArtefactGO[i].transform.parent = MyVisualTransform;
            }
        }
        NewControlling.singletone.CheckArtefactEnabing();
    }
}
