/*
 * Drives one boarding crewman. It tracks health, which RefreshHP shows as bar segments of 20
 * points each. FixedUpdate runs a timed state machine each tick: rope flight, sword fight, shield,
 * reload, then aim and auto-fire. ACT_ANY carries out the player's or the AI's action on a
 * crewman. Crewmen reach each other through the Boarding component on their parent, whose
 * _CrewAsCrew array pairs slot i with slot i + HalfCrew, and through the boarded ship's
 * BoardingMAIN. A shot calls GetDamage on its target, which calls Death at zero health, and Death
 * frees the paired opponent through SwitchSword. DamageFadeText floats and fades a TextMesh, and
 * HP_billboard turns an object to face the camera.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class Crew : MonoBehaviour {
    /// <summary>
    /// Last health level GetDamage has seen. It starts below any real health, so the first call
    /// copies HPmul20 into it. If HPmul20 later drops without going through GetDamage, that gap is
    /// added to the shown number a quarter at a time.
    /// </summary>
    int wasHPmul20 = -100;

    public int HPmul20;
    public Tovar TovLink;
    public bool Allay = true;
    public Crew MyTarget;
    public GameObject Rope;
    public Animation Men;
    Boarding MyBoard;
    public ParticleSystem ShootPFX;
    public ParticleSystem[] Miss;
    public float FlyTimer;
    public float MicroTimer;
    public float ReloadTimer;
    public float PrecisTime;
    public float InShield;
    public float SwordHit = .4f;//(0.4 - 0.7)
    public float SwordWithDamage;
    public bool ImPriored;
    public bool SwordFight;
    public SpriteRenderer Shield;
    public SpriteRenderer Reload;
    public SpriteRenderer Priored;
    public GameObject HP_bar;

    /// <summary>
    /// Lights segments 0 through HPmul20 / 20 using integer division. For example, 45 health gives
    /// h = 2 and lights three segments, and any health from 0 to 19 still lights the first segment.
    /// </summary>
    public void RefreshHP() {
        int h = HPmul20 / 20;

        for (int i = 0; i < HP_bar.transform.childCount; i++) {
            HP_bar.transform.GetChild(i).gameObject.SetActive(i <= h);
        }
    }

    /// <summary>
    /// Called from GetDamage once health reaches zero. If TovLink is set and at least one of that
    /// item is held, one is spent and a wounded-rank item may be added in its place. It then
    /// releases the paired opponent, plays a held death pose and hides its markers.
    /// </summary>
    public void Death() {
        ImPriored = false;
        if (TovLink != null)
        if (ConfigPanel.GetTowarCountUNIVERSAL(TovLink._SysIndex) >= 1) {
            //собрались помереть
            int heal_chanse = Skills.HealChnc.Get() * 5;
            ConfigPanel.DecTowarUNIVERSAL(TovLink._SysIndex);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TovLink), 3, false, "-1 ");
            {
                // Random.Range(0, 100) gives 0..99. With PercentKill 60 and a heal chance of 10,
                // the threshold is 50, so rolls 51..99 (49 in 100) add the wounded item for ranks
                // A1..A5. Any other item adds nothing.
                if (Random.Range(0, 100) > AdvCnfg.PercentKill - heal_chanse) {
                    //помер
                    if (TovLink == TowarListLoad.TEAM_rank_A1) {
                        ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex);
                    } else if (TovLink == TowarListLoad.TEAM_rank_A2) {
                        ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex);
                    } else if (TovLink == TowarListLoad.TEAM_rank_A3) {
                        ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex);
                    } else if (TovLink == TowarListLoad.TEAM_rank_A4) {
                        ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex);
                    } else if (TovLink == TowarListLoad.TEAM_rank_A5) {
                        ConfigPanel.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex);
                    }
                }
            }
        }

        // Each of the first HalfCrew slots faces the slot HalfCrew higher. Whichever half this
        // crewman is in, its opposite is sent back to pistol aiming.
        for (int i = 0; i < MyBoard.HalfCrew; i++) {
            if (MyBoard._CrewAsCrew[i] == this) {
                MyBoard._CrewAsCrew[i + MyBoard.HalfCrew].SwitchSword(false);
            }
        }
        for (int i = MyBoard.HalfCrew; i < MyBoard._CrewAsCrew.Length; i++) {
            if (MyBoard._CrewAsCrew[i] == this) {
                MyBoard._CrewAsCrew[i - MyBoard.HalfCrew].SwitchSword(false);
            }
        }

        // The death clip depends on whether the crewman was in a sword fight. Rolls 51..99 pick
        // the first clip of each pair, and ClampForever holds the last frame.
        if (SwordFight == true) {
            if (Random.Range(0, 100) > 50) {
                Men.Play("Crew_DeathF1", PlayMode.StopAll);
                Men["Crew_DeathF1"].wrapMode = WrapMode.ClampForever;
            } else {
                Men.Play("Crew_DeathF2", PlayMode.StopAll);
                Men["Crew_DeathF2"].wrapMode = WrapMode.ClampForever;
            }
        } else {
            if (Random.Range(0, 100) > 50) {
                Men.Play("Crew_DeathS1", PlayMode.StopAll);
                Men["Crew_DeathS1"].wrapMode = WrapMode.ClampForever;
            } else {
                Men.Play("Crew_DeathS2", PlayMode.StopAll);
                Men["Crew_DeathS2"].wrapMode = WrapMode.ClampForever;
            }
        }
        // Hides the bar frame and the shield, reload and priority sprites, so a dead crewman shows
        // only its pose.
        HP_bar.transform.parent.gameObject.SetActive(false);
        Shield.gameObject.SetActive(false);
        Reload.gameObject.SetActive(false);
        Priored.gameObject.SetActive(false);
    }

    /// <summary>
    /// Applies one hit. Defence comes from the player's config or from the AI ship and is
    /// subtracted, but a nonzero hit never drops below 1. A 0, which is a blocked shot, stays 0 and
    /// only shows a number. The floating text also adds addDMGx, which changes only the shown
    /// value.
    /// </summary>
    public void GetDamage(int dmg) {
        int addDMGx = 0;
        if (wasHPmul20 < HPmul20) {
            wasHPmul20 = HPmul20;
        } else if (wasHPmul20 > HPmul20) {
            // Example: wasHPmul20 100 and HPmul20 60 give addDMGx 10. A 5-point hit then shows -15
            // and leaves health at 55, while wasHPmul20 goes to 95 and then to 85 at the end.
            addDMGx = (wasHPmul20 - HPmul20)/4;
        }

        if (HPmul20 > 0) {
            if (dmg != 0) {
                if (MyBoard.MyShip.is_Me) {
                    dmg -= ConfigPanel.__Def_team;
                } else if (MyBoard.MyShip.is_AI) {
                    dmg -= MyBoard.MyShip.DefenceTeam;
                }
                if (dmg < 1) {
                    dmg = 1;
                }
            }

            GameObject text = Instantiate(T_Core.MySelf.HPDamage, transform.position, H_math.ZeroAngle) as GameObject;
            int target = dmg;
            if (addDMGx != 0) {
                target += addDMGx;
            }
            text.GetComponent<TextMesh>().text = (-target).ToString();


            // Only real damage lowers health and the tracked level, and it lowers both together,
            // so the shown gap stays separate from it.
            if (dmg > 0) {

                HPmul20 -= dmg;
                wasHPmul20 -= dmg;
                RefreshHP();
                if (HPmul20 <= 0) {
                    Death();
                }
            }
        }

        // Runs even when the crewman is already dead, shrinking the gap by the quarter just shown.
        wasHPmul20 -= addDMGx;
    }

    /// <summary>
    /// Acts only when the stance really changes and only while alive. Entering a sword fight rolls
    /// a new SwordHit and clears the aim, reload and shield timers, so the ranged branch of
    /// FixedUpdate starts again from zero after a return to pistol.
    /// </summary>
    public void SwitchSword(bool sett) {
        if (SwordFight != sett) {
            if (HPmul20 > 0) {
                SwordFight = sett;
                //sword fight
                if (sett == true) {
                    SwordHit = Random.Range(0.4f, 0.7f);
                    Men.Play("Crew_Sword");
                    Men["Crew_Sword"].speed = Random.Range(0.8f, 1.1f);
                    PrecisTime = 0;
                    ReloadTimer = 0;
                    InShield = 0;
                    Shield.gameObject.SetActive(false);
                    Reload.gameObject.SetActive(false);
                } else {
                    Men.Play("Crew_AimPist");
                    Men["Crew_AimPist"].speed = Random.Range(0.8f, 1.1f);
                }
            }
        }
    }
        

    /// <summary>
    /// Tints the shield, the reload icon, the bar frame and its first child, the bar background and
    /// every segment: blue for allies, red for enemies. FixedUpdate calls this when the rope flight
    /// ends.
    /// </summary>
    public void SetColorAllay() {
        if (Allay) {
            Shield.color = new Color32(0, 149, 255, 200);
            Reload.color = new Color32(0, 149, 255, 214);
            HP_bar.transform.parent.GetComponent<SpriteRenderer>().color = new Color32(0, 149, 255, 255);
            HP_bar.transform.parent.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(0, 149, 255, 255);
            HP_bar.GetComponent<SpriteRenderer>().color = new Color32(0, 128, 255, 151);
            for (int i = 0; i < HP_bar.transform.childCount; i++) {
                HP_bar.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(0, 97, 255, 120);
            }
        } else {
            Shield.color = new Color32(255, 37, 0, 200);
            Reload.color = new Color32(255, 26, 0, 214);
            HP_bar.transform.parent.GetComponent<SpriteRenderer>().color = new Color32(255, 37, 0, 255);
            HP_bar.transform.parent.GetChild(0).GetComponent<SpriteRenderer>().color = new Color32(255, 37, 0, 255);
            HP_bar.GetComponent<SpriteRenderer>().color = new Color32(255, 26, 0, 151);
            for (int i = 0; i < HP_bar.transform.childCount; i++) {
                HP_bar.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color32(255, 30, 0, 125);
            }
        }
    }

    /// <summary>
    /// Layer 13 is set here and set again in every FixedUpdate. MyBoard stays null when there is no
    /// parent, and the aiming branch checks for that.
    /// </summary>
    void OnEnable() {
        this.gameObject.layer = 13;
        Priored.gameObject.SetActive(false);
        if (this.transform.parent != null)
            MyBoard = this.transform.parent.GetComponent<Boarding>();
    }

    /// <summary>
    /// Runs one state per tick. A flight in progress blocks everything else, then the sword fight
    /// comes, and a ranged crewman runs the first active one of reload, shield and aim. The else-if
    /// chain means a crewman never aims while reloading or shielded.
    /// </summary>
    void FixedUpdate() {
        if (this.gameObject.layer != 13)
            this.gameObject.layer = 13;


        // MicroTimer is a short window after a shot or a raised shield in which incoming shots
        // still hit; see the hit test in the shot step.
        if (MicroTimer > 0) {
            MicroTimer -= Time.fixedDeltaTime;
            if (MicroTimer <= 0) {
                MicroTimer = 0;
            }
        }


        if (HPmul20 > 0) {
            /////fly
            if (FlyTimer > 0) {
                // Landing enters the sword fight by setting the flag directly, not through
                // SwitchSword, so no sword clip or SwordHit roll happens here.
                FlyTimer -= Time.fixedDeltaTime;
                if (FlyTimer <= 0) {
                    SwordFight = true;
                    FlyTimer = 0;
                    SetColorAllay();
                    HP_bar.transform.parent.gameObject.SetActive(true);
                    Rope.SetActive(false);
                    Shield.gameObject.SetActive(false);
                    Reload.gameObject.SetActive(false);
                    Priored.gameObject.SetActive(false);
                }

            } else



            //////sword fight
            if (SwordFight) {
                // The sword timers only count down here and are not clamped, so they go below
                // zero.
                SwordHit -= Time.fixedDeltaTime;
                SwordWithDamage -= Time.fixedDeltaTime;
            } else {
            //shield
            if (Shield.gameObject.activeSelf) {
                // Multiplies the whole colour, alpha included, by 0.987 each tick, so after 50
                // ticks about 52 percent is left.
                Shield.color *= 0.987f;
            }


            /////reload timer
            if (ReloadTimer > 0) {
                ReloadTimer -= Time.fixedDeltaTime;
                //loop
                if (!Men.isPlaying) {
                    Men.Play("Crew_ReloadLoop");
                    Men["Crew_ReloadLoop"].speed = Random.Range(0.8f, 1.1f);
                    Men["Crew_ReloadLoop"].wrapMode = WrapMode.PingPong;
                }
                //after reload (stand up)
                if (ReloadTimer <= 0) {
                    ReloadTimer = 0;
                    Men.Play("Crew_AimAfterRelo", AnimationPlayMode.Mix);
                    Men["Crew_AimAfterRelo"].speed = Random.Range(1.4f, 1.6f);
                    Reload.gameObject.SetActive(false);
                }
            } else

            /// act with shield
            if (InShield > 0) {
                // When the shield time ends, the lowering clip plays. The shield sprite stays
                // active and keeps fading until the next sword switch or death.
                InShield -= Time.fixedDeltaTime;
                if (InShield <= 0) {
                    InShield = 0;
                    Men.Play("Crew_UNDEF", AnimationPlayMode.Stop);
                    Men["Crew_UNDEF"].speed = Random.Range(1.2f, 1.6f);
                    Men["Crew_UNDEF"].wrapMode = WrapMode.Default;
                }
            } else

            /// get target and AI
            if (ReloadTimer == 0 && MyBoard != null && MyBoard.MyShip.UnderAbordage != null) {

                //AI
                PrecisTime += Time.fixedDeltaTime;
                // Aiming runs only while the ship is in a boarding, and PrecisTime grows by one
                // per second of aim. A disabled target is dropped, and a dead one is replaced
                // below.
                if (MyTarget != null && !MyTarget.gameObject.activeSelf) {
                    MyTarget = null;
                }
                if (MyTarget == null || MyTarget.HPmul20 <= 0) {

                    if (MyBoard != null) {
                        // Up to five rounds of random draws, each first from this board's crew and
                        // then from the boarded ship's BoardingMAIN. A slot counts if it is
                        // active, alive and on the other side. If every pick misses, there is no
                        // target this tick and the search repeats next tick.
                        for (int i = 0; i < 5; i++) {
                            int w = Random.Range(0, MyBoard._Crew.Length);
                            if (MyBoard._Crew[w].activeSelf)
                                if (MyBoard._CrewAsCrew[w].Allay != Allay)
                                    if (MyBoard._CrewAsCrew[w].HPmul20 > 0) {
                                MyTarget = MyBoard._CrewAsCrew[w];
                                break;
                            }
                            if (MyTarget == null) {
                                w = Random.Range(0, MyBoard.MyShip.UnderAbordage.BoardingMAIN._Crew.Length);
                                if (MyBoard.MyShip.UnderAbordage.BoardingMAIN._Crew[w].activeSelf)
                                    if (MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w].HPmul20 > 0)
                                        if (Allay != MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w].Allay) {
                                    MyTarget = MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w];
                                    break;
                                }
                            }
                        }
                    }
                }

                //targeting of crewmen on mission
                if (MyTarget != null) {
                    // If any opposite-side crewman on either board is marked ImPriored, an
                    // unmarked target is dropped and up to five rounds look for a marked, living
                    // enemy. If none is drawn, nothing is fired this tick.
                    bool haveprior = false;
                    for (int i = 0; i < MyBoard._Crew.Length; i++) {
                        if (MyBoard._CrewAsCrew[i].ImPriored && Allay != MyBoard._CrewAsCrew[i].Allay) {
                            haveprior = true;
                            break;
                        }
                    }
                    for (int i = 0; i < MyBoard.MyShip.UnderAbordage.BoardingMAIN._Crew.Length; i++) {
                        if (MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].ImPriored && MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[i].Allay != Allay) {
                            haveprior = true;
                            break;
                        }
                    }
                    if (haveprior && !MyTarget.ImPriored) {
                        MyTarget = null;
                        for (int i = 0; i < 5; i++) {
                            int w = Random.Range(0, MyBoard._Crew.Length);
                            if (MyBoard._CrewAsCrew[w].HPmul20 > 0) {
                                if (MyBoard._CrewAsCrew[w].ImPriored && MyBoard._CrewAsCrew[w].Allay != Allay) {
                                    MyTarget = MyBoard._CrewAsCrew[w];
                                    break;
                                }
                            }
                            if (MyTarget == null) {
                                w = Random.Range(0, MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew.Length);
                                if (MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w].HPmul20 > 0)
                                    if (MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w].ImPriored)
                                        if (MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w].Allay != Allay) {
                                    MyTarget = MyBoard.MyShip.UnderAbordage.BoardingMAIN._CrewAsCrew[w];
                                    break;
                                }
                            }
                        }
                    }
                }

                //targeting rotation to target
                if (MyTarget != null) {
                    // The angle between the two x/z positions is turned into degrees. It is then
                    // shifted by 90 and by the ship's own rotation into the frame of Men's parent,
                    // and AngularFlow_GRAD moves the current yaw toward it.
                    float rot = H_math.GetAngle2D(transform.position.x, transform.position.z, MyTarget.transform.position.x, MyTarget.transform.position.z);
                    rot *= Mathf.Rad2Deg;
                    rot += 90 - MyBoard.MyShip.Ship_RotationCurr360;
                    float MyEulerAngles = Men.transform.parent.localRotation.eulerAngles.y;
                    H_math.AngularFlow_GRAD(ref MyEulerAngles, rot, 2, 3);
                    Men.transform.parent.localRotation = Quaternion.Euler(0, MyEulerAngles, 0);
                }


                //autoshoot
                if (MyTarget != null) {
                    // After half a second of aim, a target that is itself aiming raises this
                    // crewman's aim rate by 0.7, to 1.7 per second. At a 0.02 s tick, the shot at
                    // 2.6 comes after 2.6 s alone, or after about 0.5 + 2.1 / 1.7 ≈ 1.74 s in such
                    // a duel.
                    if (PrecisTime > 0.5f) {
                        if (MyTarget.PrecisTime > 0) {
                            PrecisTime += 0.70f * Time.fixedDeltaTime;
                        } else
                            if (MyTarget.InShield > 0 && ReloadTimer > 0) {
                            PrecisTime -= 0.8f * Time.fixedDeltaTime;
                        }
                    }
                }
                // Each shot resets the aim and starts a reload of 0.01 to 0.7 s plus the ship's
                // reload stat. It also opens a 0.2 s MicroTimer in which this crewman can be hit
                // despite a shield or reload.
                if (PrecisTime > 2.6f && MyTarget != null) {
                    //target shoot
                    ShootPFX.Play();
                    H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingShoot[Random.Range(0, T_Core.MySelf.BoardingShoot.Length)], transform.position, 0.9f, 2f, 7f);
                    Men.Play("Crew_ShtRelod", AnimationPlayMode.Stop);
                    Men["Crew_AimAfterRelo"].speed = Random.Range(0.8f, 1.1f);
                    PrecisTime = 0;
                    Reload.gameObject.SetActive(true);
                    if (MyBoard.MyShip.is_Me) {
                        ReloadTimer = Random.Range(0.01f, 0.7f) + ConfigPanel.__AbordReload;
                    } else if (MyBoard.MyShip.is_AI) {
                        ReloadTimer = Random.Range(0.01f, 0.7f) + MyBoard.MyShip.ParamsLink.Base_Abord_rel;
                    }
                    MicroTimer = (0.2f);
                    // The integer Random.Range never rolls its max. Damage stays 0 if the ship is
                    // neither the player's nor an AI ship.
                    int DAMAGE = 0;
                    if (MyBoard.MyShip.is_Me) {
                        DAMAGE = Random.Range(ConfigPanel.__AbordDamage_min, ConfigPanel.__AbordDamage_max);
                    } else if (MyBoard.MyShip.is_AI) {
                        DAMAGE = Random.Range(MyBoard.MyShip.ParamsLink.Base_Abord_min, MyBoard.MyShip.ParamsLink.Base_Abord_max);
                    }
                    // && binds before ||, so the shot hits if the target is neither shielded nor
                    // reloading, or if its MicroTimer is open. Otherwise GetDamage(0) only shows a
                    // blocked hit.
                    if (MyTarget.InShield == 0 && MyTarget.ReloadTimer == 0 || MyTarget.MicroTimer > 0) {
                        MyTarget.GetDamage(DAMAGE);
                    } else {
                        MyTarget.GetDamage(0);
                    }
                    // Index 0..2 needs at least three Miss effects. Rolls 0..39 play a hit sound,
                    // which is 40 percent of shots.
                    MyTarget.Miss[Random.Range(0, 3)].Play();
                    if (Random.Range(0, 100) < 40) {
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.BoardingHit[Random.Range(0, T_Core.MySelf.BoardingHit.Length)], MyTarget.transform.position, 1f, 1, 5);
                    }
                    // Clearing the target makes the next aim choose again.
                    MyTarget = null;
                }
            }
            }
        }
    }

    /// <summary>
    /// The one action on a clicked, living crewman. A shield rises only for a ranged crewman who is
    /// not reloading and has aimed over 0.2 s. It lasts 1.2 to 4.2 s, resets the aim and opens
    /// MicroTimer for 0.1 s. With asAI, enemies shield and allies toggle priority; without it, the
    /// roles swap.
    /// </summary>
    public void ACT_ANY(bool asAI = false) {

        if (HPmul20 > 0) {
            if (asAI) {
                if (!Allay) {
                    if (!SwordFight && ReloadTimer == 0 && PrecisTime > 0.2f) {
                        Shield.gameObject.SetActive(true);
                        Shield.color = new Color32(255, 69, 0, 255);
                        InShield = Random.Range(1.2f, 4.2f);
                        MicroTimer = 0.1f;
                        PrecisTime = 0;
                        Men.Play("Crew_DEF", AnimationPlayMode.Stop);
                        Men["Crew_DEF"].speed = Random.Range(1.2f, 1.6f);
                        Men["Crew_DEF"].wrapMode = WrapMode.Default;
                    }
                } else {
                    // This toggle leaves the priority sprite unchanged, unlike the player's toggle
                    // below.
                    ImPriored = !ImPriored;
                }

            } else {

                if (Allay) {
                    //shield it self
                    if (!SwordFight && ReloadTimer == 0 && PrecisTime > 0.2f) {
                        Shield.gameObject.SetActive(true);
                        Shield.color = new Color32(0, 149, 255, 240);
                        InShield = Random.Range(1.2f, 4.2f);
                        MicroTimer = 0.1f;
                        PrecisTime = 0;
                        Men.Play("Crew_DEF", AnimationPlayMode.Stop);
                        Men["Crew_DEF"].speed = Random.Range(1.2f, 1.6f);
                        Men["Crew_DEF"].wrapMode = WrapMode.Default;
                    }
                } else {
                    ImPriored = !ImPriored;
                    Priored.gameObject.SetActive(ImPriored);
                }
            }
        }
    }
}

/// <summary>
/// Moves up by SpeedMoveUp and lowers the text alpha by FadeSpeed per second, destroying the object
/// at alpha 0 or below. From alpha 1 with FadeSpeed 2, it lives half a second.
/// </summary>
public class DamageFadeText : MonoBehaviour {

    public TextMesh MyText;
    public float SpeedMoveUp, FadeSpeed;

    void Start() {
        MyText = GetComponent<TextMesh>();
    }

    void Update() {
        transform.Translate(0, SpeedMoveUp * Time.deltaTime, 0);
        Color c = MyText.color;
        c.a -= FadeSpeed * Time.deltaTime;
        MyText.color = c;
        if (c.a <= 0) {
            DestroyImmediate(this.gameObject);
        }
    }

}
/// <summary>
/// Turns the object to the current camera's yaw. Vert keeps it upright; otherwise it lies flat,
/// tilted 90 degrees about x.
/// </summary>
public class HP_billboard : MonoBehaviour {
    public bool Vert;
	void Update () {
        if (Vert) {
            transform.rotation = Quaternion.Euler(0, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0);
        } else {
            transform.rotation = Quaternion.Euler(90, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0);
        }
    }
    
}
