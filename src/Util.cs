using UnityEngine;
using System.Linq;

public static class Util
{
    /// <summary>
    /// Wraps an angle into [-180, 180], for example 370 becomes 10 and -190 becomes 170.
    /// </summary>
    public static float RotationClamp(float a)
    {
        while (a > 180f)
            a -= 360f;
        while (a < -180f)
            a += 360f;
        return a;
    }
 
    //Find in children but with names as a string
	public static GameObject FindInChildren(this GameObject go, string name)
	{ 
		// First() throws if no child with that name exists. The search also includes go itself.
		return go.GetComponentsInChildren<Transform>().Where(x => x.gameObject.name == name).Select(x => x.gameObject).First();
	}

}
