/*
 * Holds a stand point and the hero placed on it, and gives offset positions for three slots around
 * it.
 */
using UnityEngine;

public class StandPointInfo
{
    public Transform pointTran;
    public HeroProfile standHeroProfile;
    public StandPointInfo()
    {
        pointTran = null;
        standHeroProfile = null;
    }

    private static float PlusX = 0.5f;
    private static float PlusY = 0.5f;

    //获得站位人员的实际坐标 0左1中间2右
    public Vector3 GetStandPos(int index = 1)
    {
        Vector3 v = pointTran.position;
        if (index == 0)
        {
            v.x -= PlusX;
            v.z += PlusY;
        }
        else if (index > 1)
        {
            v.x += PlusX;
            v.z += PlusY;
        }
        return v;
    }
}
