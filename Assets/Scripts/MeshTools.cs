/*
 * Builds a flat square quad mesh and uses it for a white unlit marker object placed at the centre
 * of a grid cell.
 */
using UnityEngine;

public struct QuadCornerPoints2D {
	public Vector2[] points;
	
	public override string ToString () {
		string s = string.Empty;
		foreach (Vector2 point in points) {
			s += point + " ";
		}
		return s; 
	}
}

public static class MeshTools {

	public static Mesh CreateQuadMesh (float size) {
		
		Mesh quad= new Mesh();
		// Corners run from bottom left around the square, and size scales half the side, so size
		// 0.5 gives a unit square centred on the origin.
		Vector3[] vertices =new Vector3[4] {
			new Vector3(-1,-1,0),
			new Vector3(1, -1,0),
			new Vector3(1, 1,0),
			new Vector3(-1,1,0)
		};
		
		//Setting the size of the quad.
		for (int i =0; i< vertices.Length; i ++ ) {
			vertices[i] = vertices[i] * size;
		}
		
		//UV coordinates for the quad.
		Vector2[] uv = new Vector2[4] {
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(1,1),
			new Vector2(0,1)
		};
		
        // vertex indicies for the triangles
		int[] triangles = new int[6] {
			0,2,1,
			0,3,2
		};
		
		// Triangles 0,2,1 and 0,3,2 wind clockwise when seen from negative z, which Unity renders
		// as the front face.
		quad.vertices = vertices;
		quad.uv = uv;
		quad.triangles =  triangles;
		quad.RecalculateNormals();
		quad.RecalculateBounds();
		
		return quad;
	}
	
	public static GameObject CreateEditorIndicator (XY xyPos, float size, float worldZPos = 0.0f) {
		Mesh quad = CreateQuadMesh(size);
		var go = new GameObject("editor_indicator", typeof(MeshRenderer), typeof(MeshFilter));
		go.GetComponent<MeshFilter>().mesh = quad;

        var mr = go.GetComponent<MeshRenderer>();
		// Reading mr.material gives this renderer its own material instance, so the colour and
		// shader changes touch only this object.
		Material mat = mr.material;
		mat.color  = Color.white;
		mat.shader = Shader.Find("Unlit/Color");
		
		var position = Tetra.centerCoordinatesForGridPos(xyPos.X, xyPos.Y);
		// Only X and Y come from the grid lookup; depth is always the worldZPos argument.
		position.z = worldZPos;
		go.transform.position =  position;
		return go;
	}
}
