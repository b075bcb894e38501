/*
 * Holds one preload entry: a type, a map id and a data name.
 */
using System;using GodLib;

public class PRELOAD_DATA_INFO
{
    public int type;
    public int mapID;
    public string dataName;
}
