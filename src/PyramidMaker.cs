/*
 * At Start, it stacks pyramidSize copies of RootObject upward. Each copy is 0.8 times the scale of
 * the one below and sits on it by renderer height. A PyramidTip caps the stack.
 */
using UnityEngine;

public class PyramidMaker : MonoBehaviour {

    public GameObject RootObject;
    public GameObject PyramidTip;

    public float pyramidSize = 12;
	// Use this for initialization
	void Start () {
        float scaleFactor = 0.8f;
        Vector3 objectSize = new Vector3(1, 1, 1);
        Vector3 objectRotation = new Vector3(-90, 0, 0);
        Vector3 position = new Vector3(0, 0, 0);
	    // i counts up from 1, so a fractional size such as 12.5 still builds 12 layers, and no tip
	    // appears because i never equals it.
	    for(int i = 1; i <= pyramidSize; i++)
        {
            GameObject Root = Instantiate(RootObject, position, Quaternion.Euler(objectRotation)) as GameObject;
	        // Scale shrinks before the first layer is sized, so layer 1 is 0.8, layer 2 is 0.64,
	        // and the tip is 0.8 of the last layer.
	        objectSize = objectSize * scaleFactor;
            Root.transform.localScale = objectSize;
            Root.gameObject.name = "PYRAMID " + i;
            Root.transform.localPosition = position;
            // Bounds are read after rescaling, so each step up equals the new layer's world height
            // under its -90 X rotation.
            position.y += Root.gameObject.renderer.bounds.size.y;
            Debug.Log(position.y);
            if(i == pyramidSize)
            {
                GameObject PyramidTOP = Instantiate(PyramidTip, position, Quaternion.Euler(objectRotation)) as GameObject;
                objectSize = objectSize * scaleFactor;
                PyramidTOP.transform.localScale = objectSize;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
