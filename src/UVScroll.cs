/*
 * Every frame, also in the editor, copies the object's local x and y into a material's "_offset"
 * vector. The copy made by CreateMaterial takes priority, and the shared material is written only
 * outside Play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UVScroll : MonoBehaviour {
    public Material material;
    public Material MaterialInstance;
	// Use this for initialization
	void Awake () {
  }
	
	// Update is called once per frame
	void Update () {
        if(MaterialInstance != null)
            MaterialInstance.SetVector("_offset", new Vector4(transform.localPosition.x, transform.localPosition.y, 0, 0));
        else if(!Application.isPlaying && material != null)
            material.SetVector("_offset", new Vector4(transform.localPosition.x, transform.localPosition.y, 0, 0));
    }

    internal void CreateMaterial()
    {
        // Works on a copy so that offsets set here leave the shared material alone. The material
        // field must be set first.
        MaterialInstance = new Material(material);
        MaterialInstance.name += "Mine";
    }
}
