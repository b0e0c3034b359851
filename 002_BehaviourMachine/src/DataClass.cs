/*
 * Plain serializable containers nest from AreaList to Areas to Area and then to its Data. They
 * hold public fields only and carry no behaviour of their own.
 */
using UnityEngine;

[System.Serializable]
public class AreaList
{
    public Areas[] areas;
    public int area_type;
    public int area_type_param;
}


[System.Serializable]
public class Areas
{
    public int area_id;
    public PointUp[] pointup;
    public Area[] area;
}

[System.Serializable]
public class Area
{
    public int type;
    public int area_id;
    public Data data;
    public int next;
}

[System.Serializable]
public class Data
{
    public int area_id;
    public int quest_id;
    public int type_param;
}
