/*
 * Stores an animal's health, attack, defence and item list as a ScriptableObject asset, filled
 * from Google Sheets data. The three UpdateStats overloads read the same four values from either
 * an ordered cell list or fixed spreadsheet addresses. The items cell is split on commas with no
 * trimming, so "a, b" gives "a" and " b".
 */
using System.Collections.Generic;
using UnityEngine;
using GoogleSheetsToUnity;
 
public class Animal : ScriptableObject
{
    // Need only if you want to update the character's info automatically from google sheets
    [HideInInspector]
    public string associatedSheet = "YOUR_SPREADSHEET_ID";
    [HideInInspector]
    public string associatedWorksheet = "Demo";
 
    // Data from google sheets
    public int health;
    public int attack;
    public int defence;
    public List<string> items;
 
    /// <summary>
    /// Expects cells in the order health, attack, defence, items; int.Parse throws if a stat cell
    /// is not a whole number.
    /// </summary>
    internal void UpdateStats(List<GSTU_Cell> list)
    {
        health = int.Parse(list[0].value);
        attack = int.Parse(list[1].value);
        defence = int.Parse(list[2].value);
        items = new List<string>(list[3].value.Split(','));
    }
 
 
    /// <summary>
    /// Reads every other column of row one; TryParse sets a stat to 0 instead of throwing when its
    /// cell is not numeric.
    /// </summary>
    internal void UpdateStats(GstuSpreadSheet ss)
    {
        int.TryParse(ss["B1"].value, out health);
        int.TryParse(ss["D1"].value, out attack);
        int.TryParse(ss["F1"].value, out defence);
        items = new List<string>(ss["H1"].value.Split(','));
    }
 
    internal void UpdateStats(GstuSpreadSheet ss, bool mergedCells)
    {
        // With merged cells the values sit down column B, rows 1 to 4, instead of across row one.
        if (!mergedCells)
            UpdateStats(ss);
        else
        {
            int.TryParse(ss["B1"].value, out health);
            int.TryParse(ss["B2"].value, out attack);
            int.TryParse(ss["B3"].value, out defence);
            items = new List<string>(ss["B4"].value.Split(','));
        }
    }
}
