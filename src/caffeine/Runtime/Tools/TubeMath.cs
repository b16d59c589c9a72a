/*
 * Builds a tube mesh along a chain of cubic Bezier segments. buildCurve samples the chain into
 * nodes with unit tangents. buildTubeVertices places a ring of slices + 1 vertices around each
 * node, carrying an orientation frame from ring to ring. buildTubeTriangles joins adjacent rings
 * into quads and can fan two end caps. The count methods size the arrays the builders fill, so
 * every call must share the same endPointCount, stacks, slices and includeCaps.
 */
using UnityEngine;
 
namespace Caffeine.Runtime.Tools
{
    /// <summary>
    /// Static Helper class that builds the splines (Used by teleporters)
    /// </summary>
    public static class TubeMath
    {
        /// <summary>
        /// Example: endPointCount 2, stacks 4, slices 8 and no caps give 2 * 4 * 8 * 6 = 384
        /// indices. Caps add 8 * 3 * 2 = 48 more.
        /// </summary>
        public static int getTriangleIndexCount (int endPointCount, int stacks, int slices, bool includeCaps) {
            int count = endPointCount * stacks * slices * 2 * 3;

            if (includeCaps) {
                count += slices * 3 * 2;
            }

            return count;
        }

        public static int getVertexCount (int endPointCount, int stacks, int slices, bool includeCaps) {
            int count = getBodyVertexCount(endPointCount, stacks, slices);

            if (includeCaps) {
                count += (slices + 1) * 2;
            }
            return count;
        }

        private static int getBodyVertexCount (int endPointCount, int stacks, int slices) {
            // Each of the endPointCount - 1 segments adds stacks - 1 rings, plus one final ring,
            // and each ring repeats its first vertex for the UV seam. Example: 2, 4, 8 gives (3 +
            // 1) * 9 = 36 vertices.
            return ((endPointCount - 1) * (stacks - 1) + 1) * (slices + 1);
        }

        public static void buildTubeTriangles (int endPointCount, int stacks, int slices, bool includeCaps, int[] triangles) {
            int current = 0;
            int offset = 0;

            // A ring is slices + 1 vertices long, so offset + slices + 1 + i is the same column on
            // the next ring. Each slice between two rings becomes two triangles.
            for (int a = 0; a < endPointCount - 1; a++) {
                for (int j = 0; j < stacks - 1; j++) {
                    for (int i = 0; i < slices; i++) {
                        //first    
                        triangles[current] = offset + i;
                        triangles[current + 2] = offset + (slices + 1) + i;
                        triangles[current + 1] = offset + i + 1;

                        current += 3;

                        //second
                        triangles[current] = offset + i + 1;
                        triangles[current + 2] = offset + (slices + 1) + i;
                        triangles[current + 1] = offset + (slices + 1) + i + 1;
                        current += 3;
                    }
                    offset += slices + 1;
                }
            }
            // Skips the last body ring so offset points at the first cap vertex, in the order
            // buildTubeVertices appends them.
            offset += slices + 1;
            //side tides
            if (includeCaps) {
                int start = offset;
                for (int i = 0; i < slices; i++) {
                    triangles[current] = offset;
                    triangles[current + 1] = offset + 1;
                    triangles[current + 2] = start;
                    current += 3;
                    offset++;
                }
                // Steps past the last vertex of the first cap ring, which has slices + 1 vertices
                // but received only slices increments.
                offset++;
                start = offset;
                for (int i = 0; i < slices; i++) {
                    // The first two indices are swapped, which reverses the winding, so this cap
                    // faces the opposite way.
                    triangles[current] = offset + 1;
                    triangles[current + 1] = offset;
                    triangles[current + 2] = start;
                    current += 3;
                    offset++;
                }
            }
        }

        public static void buildTubeVertices (int endPointCount, int stacks, int slices, float radius, Vector2 uvScale, Vector2 uvOffset, bool includeCaps, Vector3[] vertices, Vector3[] normals, Vector4[] tangents, Vector2[] uvs, Vector3[] nodes, Vector3[] nodeTangents, Vector3[] upVectors, Vector3 UpGlobal) {
            //first up is up, unless changed by the normal to match the tangent
            Vector3 up = UpGlobal;
            int vCount = 0;

            for (int i = 0; i < endPointCount - 1; i++) {
                // Every segment emits stacks - 1 rings, and the last segment also emits its end
                // ring, matching buildCurve's node layout. b is this ring's node index.
                int count = (i == endPointCount - 2) ? stacks : stacks - 1;
                for (int a = 0; a < count; a++) {
                    int b = a + i * (stacks - 1);

                    // Builds an orthonormal frame from the previous up and the curve tangent. If
                    // the two are parallel, the cross product is zero and the frame collapses.
                    Vector3 tangent = Vector3.Cross(up, nodeTangents[b]).normalized;
                    Vector3 normal = Vector3.Cross(nodeTangents[b], tangent).normalized;

                    // The columns are tangent as X, normal as Y, curve direction as Z and the node
                    // as translation, so circle points in the XY plane land around the node.
                    Matrix4x4 M = new Matrix4x4(tangent, normal, nodeTangents[b], nodes[b]);
                    // The next ring's up comes from this ring's normal, so the frame follows the
                    // curve instead of restarting from UpGlobal.
                    up = new Vector3(normal.x, normal.y * 1.1f, normal.z);

                    int segmentCount = (endPointCount - 1) * (stacks - 1) + 1;
                    float v = (float)(a + i * (stacks - 1)) / segmentCount;

                    //now do the circle vertices
                    for (int j = 0; j < slices + 1; j++) {
                        float u = (float)j / slices;
                        float angle = 2 * Mathf.PI * u;

                        Vector3 vert = new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0);

                        vertices[vCount] = M.MultiplyPoint3x4(vert);

                        if (normals != null) {
                            normals[vCount] = M.MultiplyVector(vert).normalized;
                        }

                        if (tangents != null) {
                            Vector4 tangent2 = nodeTangents[b];
                            tangent2.w = -1f;
                            tangents[vCount] = tangent2;
                        }

                        if (uvs != null) {
                            uvs[vCount] = new Vector2((v * uvScale.x) + uvOffset.x, (u * uvScale.y) + uvOffset.y);
                        }

                        vCount++;
                    }
                    // upVectors receives the normal of each segment's first ring and of the final
                    // ring, so it needs endPointCount entries.
                    if (a == 0) upVectors[i] = normal;
                    if (i == endPointCount - 2 && a == count - 1) upVectors[i + 1] = normal;
                }
            }

            if (includeCaps) {
                // Start of the last body ring. The caps copy the last and first rings and index
                // normals, tangents and uvs directly, so all three arrays must be non-null.
                int start = vCount - slices - 1;

                //now add side caps
                for (int i = 0; i < slices + 1; i++) {
                    vertices[vCount] = vertices[start + i];
                    normals[vCount] = (Vector3)(tangents[i]);
                    tangents[vCount] = new Vector4(nodeTangents[endPointCount - 1].z, 0, nodeTangents[endPointCount - 1].x, 1).normalized;
                    uvs[vCount] = uvs[start + i];
                    vCount++;
                }
                for (int i = 0; i < slices + 1; i++) {
                    vertices[vCount] = vertices[i];
                    normals[vCount] = (Vector3)(-tangents[i]);
                    tangents[vCount] = new Vector4(nodeTangents[0].z, 0, -nodeTangents[0].x, 1).normalized;
                    uvs[vCount] = uvs[i];
                    vCount++;
                }
            }
        }

        public static void buildCurve (Vector3[] points, Vector3[] controlPoints, int endPointCount, int stacks, Vector3[] nodes, Vector3[] nodeTangents) {
            Vector3 p0 = points[0];
            Vector3 p1 = controlPoints[0];

            for (int i = 1; i < endPointCount; i++) {
                Vector3 p2 = controlPoints[i];
                Vector3 p3 = points[i];

                // Only the last segment samples t = 1, so a shared endpoint produces one node.
                // stacks must be at least 2, or t divides by zero.
                int maxj = (i == endPointCount - 1) ? stacks : stacks - 1;
                for (int j = 0; j < maxj; j++) {
                    // Example: stacks 4 gives t = 0, 1/3 and 2/3, plus 1 on the last segment.
                    float t = (float)j / (stacks - 1);

                    int cindex = j + (i - 1) * (stacks - 1);

                    float k0, k1, k2, k3;

                    // calculate coefficients
                    k0 = (1 - t) * (1 - t) * (1 - t);
                    k1 = 3 * t * (1 - t) * (1 - t);
                    k2 = 3 * t * t * (1 - t);
                    k3 = t * t * t;

                    // use them
                    nodes[cindex] = k0 * p0 + k1 * p1 + k2 * p2 + k3 * p3;

                    // calculate coefficients
                    k0 = -3 * (1 - t) * (1 - t);
                    // Derivative of the Bezier weights. The common factor 3 vanishes on
                    // normalizing, and at t = 0 the tangent points from p0 toward p1.
                    k1 = 3 * (1 - t) * (1 - t) - 6 * t * (1 - t);
                    k2 = 6 * t - 9 * t * t;
                    k3 = 3 * t * t;

                    // use them
                    nodeTangents[cindex] = (k0 * p0 + k1 * p1 + k2 * p2 + k3 * p3).normalized;
                }
                p0 = p3;
                // Mirrors the incoming control point across the joint, so the next segment leaves
                // in the same direction and the curve stays smooth.
                p1 = p3 - (p2 - p3);
            }
        }
    }
}
