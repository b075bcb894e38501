/*
 * Spins this object every frame around the axis chosen by _type, at _speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour {


    public enum TYPE{
        X,
        Y,
        Z
    }
    /// <summary>
    /// Set in Awake. This field hides the inherited transform property, so Update reads the cached
    /// value.
    /// </summary>
    private Transform transform;    


    public TYPE _type;
    public int _speed = 180;

	// Use this for initialization
	void Awake () 
    {
        transform = base.transform;
	}
	
	// Update is called once per frame
	void Update () {
        switch (_type )
        {
            case TYPE.X:
                // The X axis turns in local space, which is Rotate's default; Y and Z turn in
                // world space.
                transform.Rotate(Vector3.right * Time.deltaTime * _speed);
                break;
            case TYPE.Y:
                transform.Rotate(Vector3.up * Time.deltaTime * _speed, Space.World);
                break;
            case TYPE.Z:
                transform.Rotate(Vector3.forward * Time.deltaTime * _speed, Space.World);
                break;
            default:
                break;
         
        }
	}
}
