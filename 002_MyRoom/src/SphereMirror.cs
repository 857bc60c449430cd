using UnityEngine;


public class SphereMirror : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Vector2[] meshUV = this.transform.GetComponent<MeshFilter>().mesh.uv;
        for (int i = 0; i < meshUV.Length; i++)
        {
            // Mirror U so the video reads correctly from inside, e.g. 0.25 becomes 0.75.
            meshUV[i] = new Vector2(1 - meshUV[i].x, meshUV[i].y);            
        }
        // The uv getter returns a copy, so edits apply only once assigned back.
        this.transform.GetComponent<MeshFilter>().mesh.uv = meshUV;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
