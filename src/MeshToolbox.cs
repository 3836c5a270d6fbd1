/*
 * Builds a flat quad mesh in the XY plane and can later point its UVs at a sub-rectangle of a
 * texture.
 */
using UnityEngine;

public static class MeshToolbox
{
	public static Mesh CreatePlaneMesh(float width,float height)
	{
		return CreatePlaneMesh(width,height,0,0);
	}

	public static Mesh CreatePlaneMesh(float width,float height,float offsetX,float offsetY)
	{
		Mesh mesh=new Mesh();

		// Corner order is top-right, bottom-right, top-left, bottom-left; the uvs and RemapPlane
		// use the same order, and the two triangles share the 1-2 diagonal.
		Vector3[] verticies= {
			new Vector3(offsetX+width,offsetY+height,0), new Vector3(offsetX+width,offsetY,0), new Vector3(offsetX,offsetY+height,0), new Vector3(offsetX,offsetY,0)
		};

		Vector2[] uvs= {
			new Vector2(1, 1), new Vector2(1, 0), new Vector2(0, 1), new Vector2(0, 0)
		};
		
		int[] finalTriangle = new[] { 0, 1, 2, 2, 1, 3 };

		mesh.vertices=verticies;
		mesh.uv=uvs;
		mesh.triangles=finalTriangle;
		mesh.RecalculateNormals();

		return mesh;
	}

	public static void RemapPlane(Mesh mesh,float minX,float minY,float maxX,float maxY)
	{
		Vector2[] uvs= {
			new Vector2(maxX, maxY), new Vector2(maxX,minY), new Vector2(minX,maxY),new Vector2(minX,minY)
		};
		
		mesh.uv=uvs;
	}
}
