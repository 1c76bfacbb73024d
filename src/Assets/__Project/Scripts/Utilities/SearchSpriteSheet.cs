/*
 * Combines sprites from Resources sheets into one list, with a parallel list of names kept index
 * for index. Sprites can then be fetched by name or by position in load order.
 */
using System.Collections.Generic;
using UnityEngine;

public class SearchSpriteSheet
{
    List<Sprite> sprites = new List<Sprite>();
    List<string> names = new List<string>();

    /// <summary>
    /// Appends rather than replaces, so ids continue after the sprites of earlier sheets; a path
    /// with no sprites adds nothing.
    /// </summary>
    public void AddSheet(string sheetname)
    {
        Sprite[] sheet = Resources.LoadAll<Sprite>(sheetname);
        for (int i = 0; i < sheet.Length; i++)
        {
            sprites.Add(sheet[i]);
            names.Add(sheet[i].name);
        }
    }

    /// <summary>
    /// Returns the first sprite with that exact name, so a name repeated across sheets resolves to
    /// the sheet added first; returns null when none matches.
    /// </summary>
    public Sprite GetSpriteByName(string name)
    {
        if (System.Array.IndexOf(names.ToArray(), name) != -1)
            return sprites[System.Array.IndexOf(names.ToArray(), name)];
        else
            return null;
    }

    /// <summary>
    /// Valid ids run from 0 to Count() - 1; any other id throws ArgumentOutOfRangeException.
    /// </summary>
    public Sprite GetSpriteById(int id)
    {
        return sprites[id];
    }

    public int Count()
    {
        return sprites.Count;
    }

}
