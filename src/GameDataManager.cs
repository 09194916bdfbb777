/*
 * Saves per-level progress and settings in PlayerPrefs and converts between global level numbers
 * and chapter-relative positions. A level counts as finished once a positive ink amount is stored
 * under its key, and a missing key reads as -1. Chapter sizes come from chapterAndLevels, which
 * the static constructor fills with ten chapters of ten levels. Chapter lookups walk that table
 * from chapter 1, so its keys must run from 1 upward without gaps.
 */
using System.IO;
using System;
using UnityEngine;
using System.Collections.Generic;

public class GameDataManager : MonoBehaviour
{
    public static GameDataManager instance;

    /// <summary>
    /// Chapter number to level count. Global level numbers are 1-based and run through the chapters
    /// in order, so with ten levels each, chapter 2 holds levels 11 to 20.
    /// </summary>
    public static Dictionary<int, int> chapterAndLevels = new Dictionary<int, int>();

    /// <summary>
    /// Prefix for the per-level key. Level 12's ink is stored under this prefix followed by 12.
    /// </summary>
    public const string KEY_LEVEL_FINISH_PRE = "LevelUsedInk-";
    public const string KEY_GAME_SOUND = "GameSound";
    public const string KEY_GAME_MUSIC = "GameMusic";
    public const string LEVEL_IN_GAME = "LevelInGame";
    public const string KEY_HAS_SHOW_RATE = "HasShowRate";
    public const string KEY_NEED_RATE = "NeedRate";
    public const string KEY_LAST_RATE_DATE = "LastRateDate";
    public const string KEY_3_STAR_COUNT_SINCE_LAST_RATE = "Rate3StarCountSinceLastRate";

    static GameDataManager()
    {
        GameObject obj = new GameObject();
        instance = obj.AddComponent<GameDataManager>();
        DontDestroyOnLoad(obj);

        chapterAndLevels.Add(1, 10);
        chapterAndLevels.Add(2, 10);
        chapterAndLevels.Add(3, 10);
        chapterAndLevels.Add(4, 10);
        chapterAndLevels.Add(5, 10);
        chapterAndLevels.Add(6, 10);
        chapterAndLevels.Add(7, 10);
        chapterAndLevels.Add(8, 10);
        chapterAndLevels.Add(9, 10);
        chapterAndLevels.Add(10, 10);
    }

    /// <summary>
    /// A stored value of 0 or less still leaves the level unfinished as far as isLevelFinish is
    /// concerned.
    /// </summary>
    public void finishLevel(int levelIndex, float usedInk)
    {
        CustomPlayerPrefs.SetFloat(KEY_LEVEL_FINISH_PRE + levelIndex,usedInk);
    }

    public bool isLevelFinish(int levelIndex)
    {
        return getLevelUsedInk(levelIndex) > 0;
    }

    /// <summary>
    /// Checks levels 1 to getLevelCount() and returns true only when each one has stored ink above
    /// zero.
    /// </summary>
    public bool isAllLevelFinish()
    {
        for (int i = 1; i <= getLevelCount(); i++)
        {
            if (!isLevelFinish(i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 通过关卡索引获取该关卡的截图
    /// </summary>
    public Sprite getLevelSprite(int levelIndex, int starCount)
    {
        // A saved screenshot is tried only for levels with stars. Otherwise, or when the file is
        // absent, the bundled Resources sprite for that level is returned.
        if (starCount > 0)
        {
            //如果游戏开始会被杀掉那么下次进入这里时截图会不存在，此时还是要显示之前存储在resource的那张图
            if (File.Exists(Application.persistentDataPath + UIConst.SCREENSHOTFOLDER + "Level_" + levelIndex + ".png"))
            {
                byte[] bytes = File.ReadAllBytes(Application.persistentDataPath + UIConst.SCREENSHOTFOLDER + "Level_" + levelIndex + ".png");
                // LoadImage resizes the texture to the PNG's own dimensions, so this starting size
                // does not limit the result.
                Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
                texture.LoadImage(bytes);
                return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            }
        }
        return Resources.Load<Sprite>("LevelScreenShots/" + levelIndex);
    }

    public float getLevelUsedInk(int levelIndex)
    {
        return CustomPlayerPrefs.GetFloat(KEY_LEVEL_FINISH_PRE + levelIndex, -1f);
    }

    /// <summary>
    /// Returns -1 for a chapter missing from the table.
    /// </summary>
    public int getChapterLevelsCount(int chapterIndex)
    {
        if (chapterAndLevels.ContainsKey(chapterIndex))
        {
            return chapterAndLevels[chapterIndex];
        }
        return -1;
    }

    /// <summary>
    /// 通过关卡索引获取该关卡的章节索引
    /// </summary>
    public int getChapterByLevelIndex(int levelIndex)
    {
        // Subtracts each chapter's count in order until the remainder drops to zero or below. For
        // level 23 the remainders are 13, 3 and then -7, which gives chapter 3. A level of 0 or
        // less gives 1, and a level past the last one gives -1.
        int levelsLeft = levelIndex;

        for (int i = 1; i <= chapterAndLevels.Keys.Count; i++)
        {
            levelsLeft -= chapterAndLevels[i];

            if (levelsLeft <= 0)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// 通过章节索引和该章节的关卡索引获取总关卡索引
    /// </summary>
    public int getLevelIndexByChapterAndLevel(int chapterIndex, int levelIndex)
    {
        // The level inside the chapter is 1-based, so chapter 3, level 4 gives 21 + 4 - 1 = 24.
        return getChapterFirstLevelIndex(chapterIndex) + levelIndex - 1;
    }

    /// <summary>
    /// 通过章节索引获取该章节第一关的总关卡索引
    /// </summary>
    public int getChapterFirstLevelIndex(int chapterIndex)
    {
        // Adds up the counts of the earlier chapters, so chapter 1 gives 1 and chapter 3 gives 21.
        // A chapter two or more past the table's end throws when the loop reads the missing key.
        int levelsBefore = 0;
        for (int i = 1; i < chapterIndex; i++)
        {
            levelsBefore += chapterAndLevels[i];
        }
        return levelsBefore + 1;
    }

    /// <summary>
    /// Returns the 1-based position of the first unfinished level in the chapter, or 0 when all are
    /// finished. An unknown chapter throws at the dictionary lookup.
    /// </summary>
    public int getFirstUnpassLevel(int chapterIndex)
    {
        int firstLevelIndex = getChapterFirstLevelIndex(chapterIndex);
        int count = chapterAndLevels[chapterIndex];
        for (int i = 0; i < count; i++)
        {
            if (!isLevelFinish(firstLevelIndex + i))
            {
                return i + 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the lowest chapter that holds an unfinished level, or 1 when every level is
    /// finished.
    /// </summary>
    public int getFirstUnpassChapter()
    {
        for (int i = 0; i < chapterAndLevels.Count; i++)
        {
            for (int j = 0; j < chapterAndLevels[i + 1]; j++)
            {
                // Relies on every chapter holding LEVEL_PER_CHAPTER levels, as the table sets up.
                int levelIndex = i * UIConst.LEVEL_PER_CHAPTER + j + 1;
                if (!isLevelFinish(levelIndex))
                {
                    return i + 1;
                }
            }
        }
        return 1;
    }

    public void setGameSound(bool valid)
    {
        CustomPlayerPrefs.SetInt(KEY_GAME_SOUND, valid ? 1 : 0);
    }

    public bool getGameSound()
    {
        // Sound and music both default to on when never set.
        return CustomPlayerPrefs.GetInt(KEY_GAME_SOUND, 1) == 1;
    }

    public void setGameMusic(bool valid)
    {
        CustomPlayerPrefs.SetInt(KEY_GAME_MUSIC, valid ? 1 : 0);
    }

    public bool getGameMusic()
    {
        return CustomPlayerPrefs.GetInt(KEY_GAME_MUSIC, 1) == 1;
    }

    public void setLevelForGameScene(int level)
    {
        CustomPlayerPrefs.SetInt(LEVEL_IN_GAME, level);
    }

    public int getLevelForGameScene()
    {
        // Defaults to level 1 when nothing was stored.
        return CustomPlayerPrefs.GetInt(LEVEL_IN_GAME, 1);
    }

    public int getLevelCount()
    {
        int count = 0;
        for (int i = 1; i <= chapterAndLevels.Keys.Count; i++)
        {
            count += chapterAndLevels[i];
        }
        return count;
    }

    public void setHasShowRate(bool has)
    {
        CustomPlayerPrefs.SetInt(KEY_HAS_SHOW_RATE, has ? 1 : 0);
    }

    public bool hasShowRate()
    {
        return CustomPlayerPrefs.GetInt(KEY_HAS_SHOW_RATE, 0) == 1;
    }

    public void setNeedRate(bool need)
    {
        CustomPlayerPrefs.SetInt(KEY_NEED_RATE, need ? 1 : 0);
    }

    public bool needRate()
    {
        // Defaults to true, whereas hasShowRate defaults to false.
        return CustomPlayerPrefs.GetInt(KEY_NEED_RATE, 1) == 1;
    }

    public void setLastRateDate(string date)
    {
        CustomPlayerPrefs.SetString(KEY_LAST_RATE_DATE, date);
    }

    public string getLastRateDate()
    {
        // Returns null when no date was stored.
        return CustomPlayerPrefs.GetString(KEY_LAST_RATE_DATE, null);
    }

    public void set3StarCountSinceLastRate(int count)
    {
        CustomPlayerPrefs.SetInt(KEY_3_STAR_COUNT_SINCE_LAST_RATE, count);
    }

    public int get3StarCountSinceLastRate()
    {
        return CustomPlayerPrefs.GetInt(KEY_3_STAR_COUNT_SINCE_LAST_RATE, 0);
    }

    public static string getDateString()
    {
        // Local date as eight digits in year, month, day order with no separators, so two such
        // strings sort in date order.
        return DateTime.Now.ToString("yyyyMMdd");
    }
}
