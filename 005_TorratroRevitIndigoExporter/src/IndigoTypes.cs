/*
 * Defines the small value types used during export. Vec2f and Vec3f convert Revit UVs, points,
 * colours and double arrays to floats and print themselves culture-invariantly; IndigoMesh.cs
 * writes a mesh's geometry with them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Torratro.Revit.IndigoExporter.NewExport;

namespace Torratro.Revit.IndigoExporter
{
    /// <summary>
    /// Pair of floats; ToString prints the two components separated by a space.
    /// </summary>
    public class Vec2f
    {
        public Vec2f(float x_, float y_)
        {
            x = x_;
            y = y_;
        }

        public Vec2f(float v)
        {
            x = v;
            y = v;
        }

        /// <summary>
        /// Narrows Revit's double U and V to float, losing precision beyond single-precision range.
        /// </summary>
        public Vec2f(UV uv)
        {
            x = (float)uv.U;
            y = (float)uv.V;
        }

        /// <summary>
        /// The invariant culture keeps a point as the decimal separator, e.g. 0.5 and 1 print as
        /// "0.5 1" on any machine.
        /// </summary>
        public override string ToString()
        {
            return x.ToString(CultureInfo.InvariantCulture) + " " +
                   y.ToString(CultureInfo.InvariantCulture);
        }
        //classic vector2
        public float x, y;
    }

    [Serializable()]
    public class Vec3f
    {
        public Vec3f(float x_, float y_, float z_)
        {
            x = x_;
            y = y_;
            z = z_;
        }

        public Vec3f(float v)
        {
            x = v;
            y = v;
            z = v;
        }

        /// <summary>
        /// Narrows a Revit XYZ's doubles to floats.
        /// </summary>
        public Vec3f(XYZ v)
        {
            x = (float)v.X;
            y = (float)v.Y;
            z = (float)v.Z;
        }

        /// <summary>
        /// Maps each 0–255 channel to 0–1 by dividing by 255, e.g. Red 128 gives about 0.502.
        /// </summary>
        public Vec3f(Color color)
        {
            x = color.Red / 255.0f;
            y = color.Green / 255.0f;
            z = color.Blue / 255.0f;
        }

        /// <summary>
        /// Takes the first three entries. An array shorter than three gives a uniform 0.8 grey
        /// instead of throwing.
        /// </summary>
        public Vec3f(DoubleArray color)
        {
            if (color.Size >= 3)
            {
                x = (float)color[0];
                y = (float)color[1];
                z = (float)color[2];
            }
            else
            {
                x = 0.8f;
                y = 0.8f;
                z = 0.8f;
            }
        }

        public override string ToString()
        {
            return x.ToString(CultureInfo.InvariantCulture) + " " +
                y.ToString(CultureInfo.InvariantCulture) + " " +
                z.ToString(CultureInfo.InvariantCulture);
        }

        //classic struct fields
        public float x, y, z;

        //helper functions
        public static Vec3f operator *(Vec3f lhs, float rhs)
        {
            // Scales each component by the same factor and returns a new vector; the operand is
            // not changed.
            return new Vec3f(lhs.x * rhs, lhs.y * rhs, lhs.z * rhs);
        }

        /// <summary>
        /// Component-wise product, e.g. (1, 0.5, 2) * (2, 2, 0.5) gives (2, 1, 1).
        /// </summary>
        public static Vec3f operator *(Vec3f lhs, Vec3f rhs)
        {
            return new Vec3f(lhs.x * rhs.x, lhs.y * rhs.y, lhs.z * rhs.z);
        }

        public static bool operator !=(Vec3f lhs, Vec3f rhs)
        {
            return !IsEqual(lhs, rhs);
        }

        /// <summary>
        /// Equality is approximate: components are compared within Utils.MathUtil.FloatEpsilon
        /// rather than exactly, and != is its negation.
        /// </summary>
        public static bool operator ==(Vec3f lhs, Vec3f rhs)
        {
            return IsEqual(lhs, rhs);
        }

        /// <summary>
        /// The vectors count as equal only when all three components pass nearlyEqual.
        /// </summary>
        private static bool IsEqual(Vec3f lhs, Vec3f rhs)
        {
            var are_x_equal = Utils.MathUtil.nearlyEqual(lhs.x, rhs.x, Utils.MathUtil.FloatEpsilon);
            var are_y_equal = Utils.MathUtil.nearlyEqual(lhs.y, rhs.y, Utils.MathUtil.FloatEpsilon);
            var are_z_equal = Utils.MathUtil.nearlyEqual(lhs.z, rhs.z, Utils.MathUtil.FloatEpsilon);
            return are_x_equal && are_y_equal && are_z_equal;
        }
    }
}
