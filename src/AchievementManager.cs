/*
 * Declares two plain enums with no behaviour of their own: fourteen achievement names and three
 * save styles.
 */
using UnityEngine;

public enum AchievementTypes
{
    /// <summary>
    /// Members take integers from zero in this order, so reordering or inserting shifts every later
    /// value.
    /// </summary>
    fuzzyCatchAchievement,
    fuzzyCatchAchievement10,
    fuzzyCatchAchievement50,
    fuzzyCatchAchievement200,
    flipAchievement,
    longWheelieAchievement,
    massacreAchievement,
    highFlier,
    fuzzyRun,
    medals50Achievement,
    medals100Achievement,
    medalsAllAchievement,
    createLevelAchievement,
    submitLevelAchievement
}

public enum AchievementSaveStyles
{
    Additive,
    Subtractive,
    IfHigher
}
