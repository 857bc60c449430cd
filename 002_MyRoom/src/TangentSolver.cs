using UnityEngine;

/// <summary>
/// 接線ベクトル算出クラス
/// </summary>
public class TangentSolver
{
    /// <summary>
    /// 接線ベクトル = tangentを算出しメッシュに設定
    /// </summary>
    /// <param name="mesh">メッシュ</param>
    public static void calculateMeshTangents( Mesh mesh )
    {
        // Each getter copies the mesh arrays, so they are read once here and indexed locally
        // instead of through the mesh properties.
        int[] triangles = GetTriangles(mesh);
        Vector3[] vertices = GetVertices(mesh);
        Vector2[] uv = GetUv(mesh);
        Vector3[] normals = GetNormals(mesh);

        //variable definitions
        int triangleCount = triangles.Length;
        int vertexCount = vertices.Length;

        Vector3[] tan1 = new Vector3[vertexCount];
        Vector3[] tan2 = new Vector3[vertexCount];

        Vector4[] tangents = new Vector4[vertexCount];

        // Triangles are read three indices at a time; a trailing partial triple would index past
        // the end, so the index count must be a multiple of three.
        for (long a = 0; a < triangleCount; a += 3)
        {
            long i1 = triangles[a + 0];
            long i2 = triangles[a + 1];
            long i3 = triangles[a + 2];

            Vector3 v1 = vertices[i1];
            Vector3 v2 = vertices[i2];
            Vector3 v3 = vertices[i3];

            Vector2 w1 = uv[i1];
            Vector2 w2 = uv[i2];
            Vector2 w3 = uv[i3];

            float x1 = v2.x - v1.x;
            float x2 = v3.x - v1.x;
            float y1 = v2.y - v1.y;
            float y2 = v3.y - v1.y;
            float z1 = v2.z - v1.z;
            float z2 = v3.z - v1.z;

            float s1 = w2.x - w1.x;
            float s2 = w3.x - w1.x;
            float t1 = w2.y - w1.y;
            float t2 = w3.y - w1.y;

            // Determinant of the UV edge matrix; for example, UV edges (1,0) and (0,1) give div =
            // 1 and r = 1.
            float div = s1 * t2 - s2 * t1;
            // Degenerate UVs (collinear or repeated) give div 0; r is then 0, so that triangle
            // adds nothing instead of producing infinities.
            float r = (div == 0.0f) ? 0.0f : 1.0f / div;

            Vector3 sdir = new Vector3((t2 * x1 - t1 * x2) * r, (t2 * y1 - t1 * y2) * r, (t2 * z1 - t1 * z2) * r);
            Vector3 tdir = new Vector3((s1 * x2 - s2 * x1) * r, (s1 * y2 - s2 * y1) * r, (s1 * z2 - s2 * z1) * r);

            // Shared vertices accumulate the directions of every adjacent triangle, which averages
            // the tangent across faces, weighted by triangle area.
            tan1[i1] += sdir;
            tan1[i2] += sdir;
            tan1[i3] += sdir;

            tan2[i1] += tdir;
            tan2[i2] += tdir;
            tan2[i3] += tdir;
        }

        // Normals must hold one entry per vertex, or this indexing fails.
        for (long a = 0; a < vertexCount; ++a)
        {
            Vector3 n = normals[a];
            Vector3 t = tan1[a];
            // Gram-Schmidt: removes the normal component from the accumulated tangent so the
            // result is unit length and perpendicular to n.
            Vector3.OrthoNormalize(ref n, ref t);
            tangents[a].x = t.x;
            tangents[a].y = t.y;
            tangents[a].z = t.z;

            // Handedness in w: -1 where the UV layout is mirrored, so the shader can rebuild the
            // bitangent as cross(n, t) * w.
            tangents[a].w = (Vector3.Dot(Vector3.Cross(n, t), tan2[a]) < 0.0f) ? -1.0f : 1.0f;
        }

        SetTangents(mesh, tangents);
    }

    //============================================================
    // プロパティ/メソッドラッパー等
    //============================================================
    /// <summary>
    /// プロパティ triangles によるアクセスを行う。
    /// </summary>
    /// <param name="mesh">対象アクセス先クラスのインスタンス</param>
    /// <returns>アクセス先プロパティ <see cref="Mesh.triangles"/></returns>
    /// <seealso cref="Mesh.triangles"/>
    internal static int[] GetTriangles(Mesh mesh)
    {
        return mesh.triangles;
    }

    /// <summary>
    /// プロパティ vertices によるアクセスを行う。
    /// </summary>
    /// <param name="mesh">対象アクセス先クラスのインスタンス</param>
    /// <returns>アクセス先プロパティ <see cref="Mesh.vertices"/></returns>
    /// <seealso cref="Mesh.vertices"/>
    internal static Vector3[] GetVertices(Mesh mesh)
    {
        return mesh.vertices;
    }

    /// <summary>
    /// プロパティ uv によるアクセスを行う。
    /// </summary>
    /// <param name="mesh">対象アクセス先クラスのインスタンス</param>
    /// <returns>アクセス先プロパティ <see cref="Mesh.uv"/></returns>
    /// <seealso cref="Mesh.uv"/>
    internal static Vector2[] GetUv(Mesh mesh)
    {
        return mesh.uv;
    }

    /// <summary>
    /// プロパティ normals によるアクセスを行う。
    /// </summary>
    /// <param name="mesh">対象アクセス先クラスのインスタンス</param>
    /// <returns>アクセス先プロパティ <see cref="Mesh.normals"/></returns>
    /// <seealso cref="Mesh.normals"/>
    internal static Vector3[] GetNormals(Mesh mesh)
    {
        return mesh.normals;
    }

    /// <summary>
    /// プロパティ tangents による設定を行う。
    /// </summary>
    /// <param name="mesh">対象アクセス先クラスのインスタンス</param>
    /// <param name="tangents">対象プロパティ <see cref="Mesh.tangents"/> への設定値</param>
    /// <seealso cref="Mesh.tangents"/>
    internal static void SetTangents(Mesh mesh, Vector4[] tangents)
    {
        mesh.tangents = tangents;
    }
}//end of class TangentSolver
