/*
 * Plain serializable record of one ranking entry: a name and its score.
 */
using System;

[Serializable]
public class RankObj
{
    public RankObj()
    {
    }
    public string name { get; set; }
    public int score { get; set; }
}
