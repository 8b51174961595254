/*
 * Holds, for a named set of tiles, each letter's point value and count in two tables keyed by the
 * letter.
 */
using System.Collections.Generic;

public class Tilebag
{
    public string name;
    public Dictionary<string, int> values = new Dictionary<string, int>();
    public Dictionary<string, int> counts = new Dictionary<string, int>();

    public Tilebag(string name)
    {
        this.name = name;
    }

    public void AddTileInfo(string letter, int value, int count)
    {
        values[letter] = value;
        counts[letter] = count;
    }
}
