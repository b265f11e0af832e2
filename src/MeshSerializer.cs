/*
 * Turns a Unity mesh into a byte array and back. WriteMesh writes a header first: the format
 * version, the name, the vertex count and one byte of channel flags. It then writes every vertex
 * position, each flagged channel in a fixed order, and the triangle indices. ReadMesh reads the
 * same fields in the same order and uses the flags to know which channels follow. Any change to
 * the layout must be made in both methods and paired with a new Version.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Binary form of a mesh for save files: vertices, normals, uv, uv2, colours, optional tangents
/// and triangles. Empty channels are skipped, so a sliced part stores only what it has.
/// </summary>
public static class MeshSerializer
{
    /// <summary>
    /// ReadMesh rejects any data whose first int differs from this value. Bumping it makes bytes
    /// saved earlier unreadable instead of misread.
    /// </summary>
    private const int Version = 1;

    /// <summary>
    /// These bit flags are OR-ed into one channel byte, so normals plus uv give 1 | 2 = 3. The bit
    /// values do not set the write order, which is fixed in WriteMesh and ReadMesh.
    /// </summary>
    private const byte HasNormals = 1;
    private const byte HasUV = 2;
    private const byte HasUV2 = 4;
    private const byte HasColors = 8;
    private const byte HasTangents = 16;

    public static byte[] WriteMesh(Mesh mesh, bool saveTangents)
    {
        if (mesh == null)
        {
            return null;
        }

        Vector3[] vertices = mesh.vertices ?? new Vector3[0];
        Vector3[] normals = mesh.normals;
        Vector2[] uv = mesh.uv;
        Vector2[] uv2 = mesh.uv2;
        Color[] colors = mesh.colors;
        Vector4[] tangents = saveTangents ? mesh.tangents : null;
        int[] triangles = mesh.triangles ?? new int[0];
        int count = vertices.Length;

        // A channel is stored only when it has one entry per vertex.
        byte channels = 0;
        // Because of the count > 0 test, a mesh with no vertices stores no channels at all. A
        // channel whose length differs from the vertex count, such as 3 uv for 4 vertices, is
        // dropped without a warning.
        if (normals != null && normals.Length == count && count > 0) channels |= HasNormals;
        if (uv != null && uv.Length == count && count > 0) channels |= HasUV;
        if (uv2 != null && uv2.Length == count && count > 0) channels |= HasUV2;
        if (colors != null && colors.Length == count && count > 0) channels |= HasColors;
        if (tangents != null && tangents.Length == count && count > 0) channels |= HasTangents;

        using (MemoryStream stream = new MemoryStream())
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            // The header is an int32 version, the name as a BinaryWriter length-prefixed string,
            // an int32 vertex count and the flag byte. For 4 vertices with normals and uv and 6
            // indices, the body after the header is 48 + 48 + 32 + 4 + 24 bytes.
            writer.Write(Version);
            writer.Write(mesh.name ?? string.Empty);
            writer.Write(count);
            writer.Write(channels);

            foreach (Vector3 v in vertices)
            {
                WriteVector3(writer, v);
            }
            // Each channel loop runs only under its flag. ReadMesh tests the same flags in the
            // same order, so it knows how many floats to consume for each channel.
            if ((channels & HasNormals) != 0)
            {
                foreach (Vector3 n in normals)
                {
                    WriteVector3(writer, n);
                }
            }
            if ((channels & HasUV) != 0)
            {
                foreach (Vector2 t in uv)
                {
                    WriteVector2(writer, t);
                }
            }
            if ((channels & HasUV2) != 0)
            {
                foreach (Vector2 t in uv2)
                {
                    WriteVector2(writer, t);
                }
            }
            if ((channels & HasColors) != 0)
            {
                foreach (Color c in colors)
                {
                    writer.Write(c.r);
                    writer.Write(c.g);
                    writer.Write(c.b);
                    writer.Write(c.a);
                }
            }
            if ((channels & HasTangents) != 0)
            {
                foreach (Vector4 t in tangents)
                {
                    writer.Write(t.x);
                    writer.Write(t.y);
                    writer.Write(t.z);
                    writer.Write(t.w);
                }
            }

            // The indices are written as plain ints, preceded by their count. They are not checked
            // against the vertex count here.
            writer.Write(triangles.Length);
            foreach (int index in triangles)
            {
                writer.Write(index);
            }

            // Flush pushes anything the writer still buffers into the stream before ToArray copies
            // the stream's bytes.
            writer.Flush();
            return stream.ToArray();
        }
    }

    public static Mesh ReadMesh(byte[] bytes)
    {
        // Null or empty input gives null. If the bytes end early, a BinaryReader read throws
        // EndOfStreamException, and nothing here catches it.
        if (bytes == null || bytes.Length == 0)
        {
            return null;
        }

        using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes)))
        {
            int version = reader.ReadInt32();
            if (version != Version)
            {
                Debug.LogError("MeshSerializer: unknown mesh data version " + version);
                return null;
            }

            Mesh mesh = new Mesh();
            mesh.name = reader.ReadString();
            int count = reader.ReadInt32();
            byte channels = reader.ReadByte();

            Vector3[] vertices = new Vector3[count];
            for (int i = 0; i < count; i++)
            {
                vertices[i] = ReadVector3(reader);
            }
            // Vertices are assigned before any other channel because Unity expects per-vertex
            // arrays to match the mesh's current vertex count.
            mesh.vertices = vertices;

            if ((channels & HasNormals) != 0)
            {
                Vector3[] normals = new Vector3[count];
                for (int i = 0; i < count; i++)
                {
                    normals[i] = ReadVector3(reader);
                }
                mesh.normals = normals;
            }
            if ((channels & HasUV) != 0)
            {
                mesh.uv = ReadVector2Array(reader, count);
            }
            if ((channels & HasUV2) != 0)
            {
                mesh.uv2 = ReadVector2Array(reader, count);
            }
            if ((channels & HasColors) != 0)
            {
                Color[] colors = new Color[count];
                for (int i = 0; i < count; i++)
                {
                    // C# evaluates arguments left to right, so the four ReadSingle calls fill r,
                    // g, b and a in the order WriteMesh wrote them. The same rule gives x, y, z in
                    // ReadVector3.
                    colors[i] = new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                }
                mesh.colors = colors;
            }
            if ((channels & HasTangents) != 0)
            {
                Vector4[] tangents = new Vector4[count];
                for (int i = 0; i < count; i++)
                {
                    tangents[i] = new Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
                }
                mesh.tangents = tangents;
            }

            int triangleCount = reader.ReadInt32();
            int[] triangles = new int[triangleCount];
            for (int i = 0; i < triangleCount; i++)
            {
                triangles[i] = reader.ReadInt32();
            }
            // Triangles are set last so that Unity checks the indices against a vertex count that
            // is already in place.
            mesh.triangles = triangles;

            return mesh;
        }
    }

    private static void WriteVector3(BinaryWriter writer, Vector3 v)
    {
        writer.Write(v.x);
        writer.Write(v.y);
        writer.Write(v.z);
    }

    private static void WriteVector2(BinaryWriter writer, Vector2 v)
    {
        writer.Write(v.x);
        writer.Write(v.y);
    }

    private static Vector3 ReadVector3(BinaryReader reader)
    {
        return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
    }

    private static Vector2[] ReadVector2Array(BinaryReader reader, int count)
    {
        Vector2[] result = new Vector2[count];
        for (int i = 0; i < count; i++)
        {
            result[i] = new Vector2(reader.ReadSingle(), reader.ReadSingle());
        }
        return result;
    }
}
