/*
 * Spins the object about its local z axis at Time degrees per second.
 */
using UnityEngine;

/*
 * 旋转
 * */
public class Rotat : MonoBehaviour {

    public float Time;//时间

    private Quaternion Q;//旋转属性

	void Start () {
        Q = transform.rotation;//赋值，获取自身属性
	}
	
	void Update () {
        // Full qualification is needed because the field Time hides UnityEngine.Time.
        Q *= Quaternion.Euler(0f, 0f, Time * UnityEngine.Time.deltaTime);//z轴

        transform.rotation = Q;//赋值属性
    }

}
