/*
 * Each fixed step shows the local ship's hull, sail and team hit points on three sliders and text
 * fields. Each value is first clamped to between zero and its maximum, and any clamped value is
 * written back to the ship. The static Singleton is set in Awake, and the player name label is
 * refreshed each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoBar : MonoBehaviour
{
    public static InfoBar Singleton = null;

    public GameObject MyInfoBar;

    public Slider HP_case;
    public Slider HP_paru;
    public Slider HP_team;

    public Text label;

    public Text out_HP_paru;
    public Text out_HP_abor;
    public Text out_HP_case;

    void Awake()
    {
        Singleton = this;
    }

    void OnEnable()
    {
        label.text = H_profile.PlayerName;
    }

    void FixedUpdate()
    {
        // Nothing is updated until T_Core.MyShip is set; until then the bars keep whatever they
        // last showed.
        if (T_Core.MyShip != null)
        {
            Ship sh = T_Core.MyShip;
            int case_HP = sh.case_HP.Get();
            int team_HP = sh.team_HP.Get();
            int parus_HP = sh.parus_HP.Get();
            int Max_HP_case = sh.Max_HP_case.Get();
            int Max_HP_team = sh.Max_HP_team.Get();
            int Max_HP_parus = sh.Max_HP_parus.Get();

            // Correcting an out-of-range value here changes the ship's stored hit points, not only
            // what is shown.
            if (case_HP > Max_HP_case)
            {
                sh.case_HP.Set(Max_HP_case);
                case_HP = Max_HP_case;
            }
            if (parus_HP > Max_HP_parus)
            {
                sh.parus_HP.Set(Max_HP_parus);
                parus_HP = Max_HP_parus; 
            }
            if (team_HP > Max_HP_team)
            {
                sh.team_HP.Set(Max_HP_team);
                team_HP = Max_HP_team;
            }

            if (case_HP < 0)
            {
                sh.case_HP.Set(0);
                case_HP = 0;
            }
            if (parus_HP < 0)
            {
                sh.parus_HP.Set(0);
                parus_HP = 0;
            }
            if (team_HP < 0)
            {
                sh.team_HP.Set(0);
                team_HP = 0;
            }

            // The 0.01 keeps a zero maximum from dividing by zero. For 50 of 100 the slider gets
            // 50 / 100.01, just under 0.5.
            HP_case.value = case_HP / (Max_HP_case + 0.01f);
            HP_paru.value = parus_HP / (Max_HP_parus + 0.01f);
            HP_team.value = team_HP / (Max_HP_team + 0.01f);

            out_HP_paru.text = parus_HP.ToString() + "      " + Max_HP_parus.ToString();
            // The abor field shows team hit points.
            out_HP_abor.text = team_HP.ToString() + "      " + Max_HP_team.ToString();
            out_HP_case.text = case_HP.ToString() + "      " + Max_HP_case.ToString();
        }
    }
}
