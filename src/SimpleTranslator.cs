using UnityEngine;

public class SimpleTranslator : MonoBehaviour {

    [SerializeField]
    Vector3 direction = Vector3.forward;
    Vector3 moveVector;
    [SerializeField]
    float speed = 1f;


	// Use this for initialization
	void Start ()
    {
        // Fixed at Start, so later changes to speed or direction have no effect.
        moveVector = speed * direction;
	}
	
	// Update is called once per frame
	void Update ()
    {
        Vector3 localMoveVector = Time.deltaTime * moveVector;
        // Translate defaults to local space, so the direction follows the object's rotation.
        transform.Translate(localMoveVector);
    }
}
