/*
 * Keeps the player level and the leftover experience in persistent storage, with a per-level XP
 * table.
 */
using UnityEngine;
using Pelnelin;

public static class LevelSystem
{
    /// <summary>
    /// Entry i is the XP needed to leave level i; entry 0 is 0, so any gain at level 0 moves the
    /// player to level 1.
    /// </summary>
    private static readonly int[] LevelXps = { 0, 230, 230, 470, 635, 400, 555, 625, 400, 395, 450, 675, 470, 560, 495, 670, 450,
    470, 670, 670, 670, 450, 670, 670, 670, 560, 670, 450, 670, 670, 670, 670, 450, 670, 560, 670, 450, 670, 395, 670, 670, 395, 670,
    450, 670, 560, 670, 560, 670,670,670, 450,395,450, 560, 560,670,670,395,670,395,670,450,670,560,230,670,670,395,395,670,395,670,450
    , 230, 560, 670, 450,395,395,670,450,230,560,670,670,560,230,450,230,395,670, 395, 670, 560,670,670,450,670,670,900};

    public static int Experience
    {
        get
        {
            return DalDataManager.GetInt("experience", 0);
        }
        set
        {
            // At or past the last table level, experience is not saved at all.
            if (Level >= LevelXps.Length)
            {
                return;
            }

            int xp = value;
            // Spills XP across as many level-ups as it covers. Example: at level 1 with 200 XP,
            // adding 100 gives 300 ≥ 230, so the level becomes 2 and 70 XP is stored.
            while (Level < LevelXps.Length && xp >= LevelXps[Level])
            {
                xp -= LevelXps[Level];
                ++Level;
            }
            DalDataManager.SetInt("experience", xp);
        }
    }

    public static int RequiredExperience(int levelNo)
    {
        if (levelNo >= LevelXps.Length)
        {
            // Levels beyond the table report 99999 as their requirement.
            return 99999;
        }
        else
        {
            return LevelXps[levelNo];
        }
    }


    public static int Level
    {
        get
        {
            return DalDataManager.GetInt("level", 0);
        }
        set
        {
            DalDataManager.SetInt("level", value);
        }
    }
}
