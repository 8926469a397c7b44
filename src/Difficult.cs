/*
 * Decides how many platforms a level gets and, for each platform at a given depth, which value
 * from 0 to 5 is passed to PlatData.InitPlatData along with the Plat being set up. PlatNum maps a
 * level number to a count. GetPlat is the per-platform entry point: it handles depth 0 itself,
 * then uses one of three sources for the value. These are a table keyed on PlatChange's passNum in
 * unlimited mode, a depth table for levels up to 10, or GetLevel_common_plat for higher levels.
 * Most choices are weighted draws from UnityEngine.Random, so repeated calls with the same
 * arguments can differ. The GetLevel_N_plat methods hold further depth tables in the same shape.
 */
using UnityEngine;

public class Difficult
{
    /// <summary>
    /// 平台个数
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int PlatNum(int level)
    {
        // Maps a level number to a platform count. Levels 0–5 get fixed counts, and level 6 and up
        // use a formula, so the count is the same on every call except where level 0 reads the
        // global flag.
        switch (level)
        {
            case 0:
                // Level 0 is the one case that reads global state: the
                // GameManager.value.activeJumpPlat flag raises the count from 10 to 17.
                return GameManager.value.activeJumpPlat ? 17 : 10;
            case 1:
            case 2:
            case 3:
                return 15;
            case 4:
            case 5:
                return 17;
            default:
                // Level 6 and up, and any negative level, land here. The clamp floors level - 6 at
                // 0 and caps it at 50, while the step per level rises from 2 to 4 to 5 across the
                // bands, so counts jump at band edges. Level 20 gives 20 + 14*2 = 48 but level 21
                // gives 20 + 15*4 = 80. From level 56 on, the count stays at 20 + 50*5 = 270, and
                // a negative level gives 20.
                if (level <= 20) return 20 + Mathf.Clamp(level - 6, 0, 50) * 2;
                else if (level <= 40) return 20 + Mathf.Clamp(level - 6, 0, 50) * 4;
                else return 20 + Mathf.Clamp(level - 6, 0, 50) * 5;
        }
    }

    /// <summary>
    /// Fills in one Plat at position deep in the run, making exactly one InitPlatData call on every
    /// path. After depth 0, unlimited mode returns early after a passNum-based draw. Otherwise
    /// levels up to 10 use the depth table below, and higher levels go to GetLevel_common_plat.
    /// </summary>
    public static void GetPlat(Plat plat, int level, int deep)
    {
        // 第一个平台不需要奖励
        if (deep == 0)
        {
            // Depth 0 passes 0 instead of -1 as the second argument and returns before any mode
            // check or random draw, so the first platform is the same in every mode and level.
            PlatData.InitPlatData(0, 0, plat);
            return;
        }
        // PlatChange is reached through GetInstance. Its isUnlimited flag and passNum count decide
        // whether level and depth are consulted at all.
        PlatChange platChange = PlatChange.GetInstance();
        if (platChange.isUnlimited)
        {
            int passNum = platChange.passNum;
            // Random.Range with int bounds excludes the upper one, so random is 0–99 here. A test
            // like random <= 80 therefore covers 81 of 100 values (81%), unlike the 1–100 draws
            // further down. The draw runs even in the passNum <= 20 tier, which ignores it.
            int random = Random.Range(0, 100);
            // 出什么平台
            if (passNum <= 20)
            {
                // Up to 20 passes, every platform gets value 0.
                PlatData.InitPlatData(0, -1, plat);
            }
            else if (passNum <= 50)
            {
                // For 21–50 passes, value 0 comes up at 81% and value 1 at 19%.
                if (random <= 80)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
            else if (passNum <= 80)
            {
                // For 51–80 passes, value 0 is 61%, value 1 is 10% (61–70) and value 2 is 29%.
                if (random <= 60)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 70)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
            }
            else if (passNum <= 120)
            {
                // For 81–120 passes, value 0 is 51%, value 1 is 30% and value 2 is 19%.
                if (random <= 50)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 80)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
            }
            else if (passNum <= 160)
            {
                // From 121–160 passes value 3 joins: 0 at 51%, 1 at 20%, 2 at 20% and 3 at 9%.
                if (random <= 50)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 70)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else if (random <= 90)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
            }
            else if (passNum <= 200)
            {
                // For 161–200 passes, value 0 is 41%, values 1 and 2 are 20% each and value 3 is
                // 19%.
                if (random <= 40)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 60)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else if (random <= 80)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
            }
            else if (passNum <= 250)
            {
                // From 201–250 passes value 4 joins: 0 at 21%, 1 at 20%, 2 at 30%, 3 at 20% and 4
                // at 9%.
                if (random <= 20)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 40)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else if (random <= 70)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 90)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
            }
            else if (passNum <= 300)
            {
                // For 251–300 passes the values match the tier above, with the 30% share moved
                // from 2 to 3.
                if (random <= 20)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 40)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else if (random <= 60)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 90)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
            }
            else if (passNum <= 400)
            {
                // For 301–400 passes, random is never negative, so value 0 cannot come up. Value 1
                // is 21%, 2 and 3 are 20% each, 4 is 30% and 5 is 9%.
                if (random <= -1)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 20)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else if (random <= 40)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 60)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 90)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(5, -1, plat);
                }
            }
            else
            {
                // Beyond 400 passes value 0 likewise cannot come up. Value 1 is 11%, 2 is 20%, 3
                // is 30%, 4 is 20% and 5 is 19%.
                if (random <= -1)
                {
                    PlatData.InitPlatData(0, -1, plat);
                }
                else if (random <= 10)
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
                else if (random <= 30)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 60)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 80)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(5, -1, plat);
                }
            }
            // Unlimited mode ends here, so apart from the depth-0 check, level and deep have no
            // effect on it.
            return;
        }
        if (level <= 10)
        {
            // From here on, draws use Random.Range(1, 101), giving 1–100, so each threshold reads
            // directly as a cumulative percentage.
            int random = Random.Range(1, 101);
            // Depths 1 and 2 are fixed at 0, and later bands mix in higher values as depth grows.
            if (deep < 3)
            {
                PlatData.InitPlatData(0, -1, plat);
            }
            else if (deep < 15)
            {
                // For depths 3–14, value 2 comes up at 5% and value 1 otherwise.
                if (random <= 5)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
            else if (deep < 20)
            {
                // For depths 15–19, value 3 is 4%, 2 is 20% (5–24), 4 is 3% (25–27) and 1 takes
                // the remaining 73%. Values are tested out of order, so each share is the gap
                // between consecutive thresholds, not the threshold itself.
                if (random <= 4)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 24)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 27)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
            else if (deep < 30)
            {
                // For depths 20–29, value 3 is 5%, 2 is 25%, 4 is 4% and 1 is 66%.
                if (random <= 5)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 30)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 34)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
            else if (deep < 50)
            {
                // For depths 30–49, value 3 is 10%, 2 is 30%, 4 is 5% and 1 is 55%.
                if (random <= 10)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 40)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 45)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
            else if (deep < 60)
            {
                // For depths 50–59, value 3 is 20%, 2 is 40%, 4 is 10% and 1 is 30%.
                if (random <= 20)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 60)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 70)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
            else
            {
                // At depth 60 and deeper, value 3 is 35%, 2 is 30%, 4 is 15% and 1 is 20%.
                if (random <= 35)
                {
                    PlatData.InitPlatData(3, -1, plat);
                }
                else if (random <= 65)
                {
                    PlatData.InitPlatData(2, -1, plat);
                }
                else if (random <= 80)
                {
                    PlatData.InitPlatData(4, -1, plat);
                }
                else
                {
                    PlatData.InitPlatData(1, -1, plat);
                }
            }
        }
        else
        {
            // Every level above 10 shares this one table, with no per-level variation.
            GetLevel_common_plat(plat, deep);
        }

    }

    /// <summary>
    /// 获取 common 难度的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_common_plat(Plat plat, int deep)
    {
        int random = 0;
        // GetPlat already handles depth 0, so this branch only matters when the method is called
        // some other way.
        if (deep < 1)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 40)
        {
            random = Random.Range(1, 101);
            // For depths 1–39, value 3 is 40%, 2 is 30%, 4 is 20% and 1 is 10%.
            if (random <= 40)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else if (random <= 70)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else if (random <= 90)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(1, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 40 and deeper, values 1 and 2 drop out: 4 is 45%, 3 is 20% and 5 is 35%.
            if (random <= 45)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else if (random <= 65)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(5, -1, plat);
            }
        }
    }

    /// <summary>
    /// 第五个关卡地图的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_5_plat(Plat plat, int deep)
    {
        int random = 0;
        // Depths 0–3 are fixed at 0, and the draw is skipped for them.
        if (deep < 4)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 80)
        {
            random = Random.Range(1, 101);
            // For depths 4–79, value 3 is 30%, 2 is 50%, and 4 and 1 are 10% each.
            if (random <= 30)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else if (random <= 80)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else if (random <= 90)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(1, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 80 and deeper, value 4 is 45%, 3 is 30% and 5 is 25%.
            if (random <= 45)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else if (random <= 75)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(5, -1, plat);
            }
        }
    }

    /// <summary>
    /// 第四个关卡地图的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_4_plat(Plat plat, int deep)
    {
        int random = 0;
        // Depths 0–3 are fixed at 0, and the draw is skipped for them.
        if (deep < 4)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 40)
        {
            random = Random.Range(1, 101);
            // For depths 4–39, the draw is an even split between values 2 and 1.
            if (random <= 50)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(1, -1, plat);
            }
        }
        else if (deep < 60)
        {
            random = Random.Range(1, 101);
            // For depths 40–59, value 3 is 30%, 2 is 50%, and 4 and 1 are 10% each.
            if (random <= 30)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else if (random <= 80)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else if (random <= 90)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(1, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 60 and deeper, value 5 takes 95% and 4 the other 5%.
            if (random <= 5)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(5, -1, plat);
            }
        }
    }

    /// <summary>
    /// 第三个关卡地图的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_3_plat(Plat plat, int deep)
    {
        int random = 0;
        // Depths 0–3 are fixed at 0, and the draw is skipped for them.
        if (deep < 4)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 50)
        {
            random = Random.Range(1, 101);
            // For depths 4–49, value 3 is 30%, 2 is 50%, and 4 and 1 are 10% each.
            if (random <= 30)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else if (random <= 80)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else if (random <= 90)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(1, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 50 and deeper, value 5 takes 95% and 4 the other 5%.
            if (random <= 5)
            {
                PlatData.InitPlatData(4, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(5, -1, plat);
            }
        }
    }

    /// <summary>
    /// 第二个关卡地图的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_2_plat(Plat plat, int deep)
    {
        int random = 0;
        // Depths 0–3 are fixed at 0, and the draw is skipped for them.
        if (deep < 4)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 12)
        {
            random = Random.Range(1, 101);
            // For depths 4–11, value 2 is 70% and 1 is 30%.
            if (random <= 70)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(1, -1, plat);
            }
        }
        else if (deep < 25)
        {
            random = Random.Range(1, 101);
            // For depths 12–24, value 2 is 70%, 1 is 20% and 3 is 10%.
            if (random <= 70)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else if (random <= 90)
            {
                PlatData.InitPlatData(1, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(3, -1, plat);
            }
        }
        else if (deep < 40)
        {
            random = Random.Range(1, 101);
            // For depths 25–39, value 3 is 70%, 2 is 10% and 4 is 20%.
            if (random <= 70)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else if (random <= 80)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(4, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 40 and deeper, value 3 is 5%, 4 is 10% and 5 is 85%.
            if (random <= 5)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else if (random <= 15)
            {
                // The second argument here is 0 rather than -1, matching the depth-0 call in
                // GetPlat.
                PlatData.InitPlatData(4, 0, plat);
            }
            else
            {
                PlatData.InitPlatData(5, -1, plat);
            }
        }
    }
    /// <summary>
    /// 第一个关卡地图的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_1_plat(Plat plat, int deep)
    {
        int random = 0;
        // Depths 0–7 are fixed at 0, and depths 8–19 are fixed at 1 with no draw.
        if (deep < 8)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 20)
        {
            PlatData.InitPlatData(1, -1, plat);
        }
        else if (deep < 36)
        {
            random = Random.Range(1, 101);
            // For depths 20–35, value 2 is 80% and 3 is 20%.
            if (random <= 80)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(3, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 36 and deeper, value 3 is 80% and 4 is 20%, the latter with 0 as the second
            // argument.
            if (random <= 80)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(4, 0, plat);
            }
        }
    }

    /// <summary>
    /// 第一个关卡地图的数值
    /// </summary>
    /// <param name="plat"></param>
    /// <param name="deep"></param>
    private static void GetLevel_0_plat(Plat plat, int deep)
    {
        int random = 0;
        // This check uses <= rather than <, so depths 0–5, six in all, are fixed at 0.
        if (deep <= 5)
        {
            PlatData.InitPlatData(0, -1, plat);
        }
        else if (deep < 34)
        {
            random = Random.Range(1, 101);
            // For depths 6–33, value 1 is 70% and 2 is 30%.
            if (random <= 70)
            {
                PlatData.InitPlatData(1, -1, plat);
            }
            else
            {
                PlatData.InitPlatData(2, -1, plat);
            }
        }
        else
        {
            random = Random.Range(1, 101);
            // At depth 34 and deeper, value 2 is 30%, 3 is 50% and 4 is 20%.
            if (random <= 30)
            {
                PlatData.InitPlatData(2, -1, plat);
            }
            else if (random <= 80)
            {
                PlatData.InitPlatData(3, -1, plat);
            }
            else
            {
                // Like the other value-4 calls that end a depth table, this one passes 0 as the
                // second argument.
                PlatData.InitPlatData(4, 0, plat);
            }
        }
    }
}
