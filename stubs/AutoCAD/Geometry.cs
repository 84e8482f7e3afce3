// Stand-in for AutoCAD's API (Autodesk.AutoCAD.Geometry): plain double-precision geometry.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
	#region Points, vectors and scales

	public struct Point2d
	{
		public readonly double X, Y;

		public Point2d(double x, double y)
		{
			X = x;
			Y = y;
		}

		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1})", X, Y);
	}

	public struct Point3d
	{
		public readonly double X, Y, Z;
		public static readonly Point3d Origin = new Point3d(0, 0, 0);

		public Point3d(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

		public double[] ToArray() => new[] { X, Y, Z };
		public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
		public Point3d TransformBy(Matrix3d m) => new Point3d(m.Apply(X, Y, Z, 1));

		public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
		public static Point3d operator -(Point3d p, Vector3d v) => p + v * -1;
		public static bool operator ==(Point3d a, Point3d b) => a.Equals(b);
		public static bool operator !=(Point3d a, Point3d b) => !a.Equals(b);
		// Equal within AutoCAD's default point tolerance
		public override bool Equals(object o) => o is Point3d p && (this - p).Length < 1e-10;
		public override int GetHashCode() => 0;
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0},{1},{2})", X, Y, Z);
	}

	public struct Vector3d
	{
		public readonly double X, Y, Z;
		public static readonly Vector3d XAxis = new Vector3d(1, 0, 0);
		public static readonly Vector3d YAxis = new Vector3d(0, 1, 0);
		public static readonly Vector3d ZAxis = new Vector3d(0, 0, 1);

		public Vector3d(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public Vector3d(double[] xyz) : this(xyz[0], xyz[1], xyz[2]) { }

		public double Length => Math.Sqrt(DotProduct(this));
		public double[] ToArray() => new[] { X, Y, Z };
		public Vector3d GetNormal() => this / Length;
		public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
		public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
		public Vector3d TransformBy(Matrix3d m) => new Vector3d(m.Apply(X, Y, Z, 0));

		// Angle of the projection on the plane, counter-clockwise from the plane's X axis
		public double AngleOnPlane(Plane plane)
		{
			Vector3d n = plane.Normal;
			Vector3d v = this - n * DotProduct(n);
			double angle = Math.Atan2(n.DotProduct(plane.XAxis.CrossProduct(v)), plane.XAxis.DotProduct(v));
			return angle < 0 ? angle + 2 * Math.PI : angle;
		}

		public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3d operator -(Vector3d a, Vector3d b) => a + b * -1;
		public static Vector3d operator *(Vector3d v, double f) => new Vector3d(v.X * f, v.Y * f, v.Z * f);
		public static Vector3d operator /(Vector3d v, double f) => v * (1 / f);
		public static bool operator ==(Vector3d a, Vector3d b) => a.Equals(b);
		public static bool operator !=(Vector3d a, Vector3d b) => !a.Equals(b);
		public override bool Equals(object o) => o is Vector3d v && (this - v).Length < 1e-10;
		public override int GetHashCode() => 0;
		public override string ToString() => new Point3d(X, Y, Z).ToString();
	}

	public struct Scale3d
	{
		public readonly double X, Y, Z;

		public Scale3d(double x, double y, double z)
		{
			X = x;
			Y = y;
			Z = z;
		}
	}

	#endregion

	#region Matrices and coordinate systems

	// 4x4 matrix, row by row; a point is a column (x, y, z, 1), a vector (x, y, z, 0)
	public struct Matrix3d
	{
		private readonly double[] m;

		private Matrix3d(double[] elements)
		{
			m = elements;
		}

		// The matrix that takes the WCS axes and origin to these
		private static Matrix3d FromAxes(Vector3d x, Vector3d y, Vector3d z, Point3d o)
		{
			return new Matrix3d(new[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });
		}

		// A linear map that keeps the center where it is
		private static Matrix3d About(Point3d center, Func<Vector3d, Vector3d> map)
		{
			return FromAxes(map(Vector3d.XAxis), map(Vector3d.YAxis), map(Vector3d.ZAxis), center - map(center.GetAsVector()));
		}

		private Vector3d Column(int i) => new Vector3d(m[i], m[4 + i], m[8 + i]);

		internal double[] Apply(double x, double y, double z, double w)
		{
			return new[] { m[0] * x + m[1] * y + m[2] * z + m[3] * w, m[4] * x + m[5] * y + m[6] * z + m[7] * w, m[8] * x + m[9] * y + m[10] * z + m[11] * w };
		}

		public static Matrix3d Identity => FromAxes(Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin);
		public static Matrix3d Displacement(Vector3d v) => FromAxes(Vector3d.XAxis, Vector3d.YAxis, Vector3d.ZAxis, Point3d.Origin + v);
		public static Matrix3d Scaling(double factor, Point3d center) => About(center, v => v * factor);

		public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
		{
			Vector3d k = axis.GetNormal();
			return About(center, v => v * Math.Cos(angle) + k.CrossProduct(v) * Math.Sin(angle) + k * (k.DotProduct(v) * (1 - Math.Cos(angle))));
		}

		// Mirror in a line: a half turn about it
		public static Matrix3d Mirroring(Line3d line)
		{
			Vector3d d = line.Direction.GetNormal();
			return About(line.PointOnLine, v => d * (2 * d.DotProduct(v)) - v);
		}

		public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
			Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
		{
			return FromAxes(toXAxis, toYAxis, toZAxis, toOrigin) * FromAxes(fromXAxis, fromYAxis, fromZAxis, fromOrigin).Inverse();
		}

		// Inverse of an affine matrix: the rows of the inverse axes are the cross products over the determinant
		public Matrix3d Inverse()
		{
			Vector3d x = Column(0), y = Column(1), z = Column(2), t = Column(3);
			double det = x.DotProduct(y.CrossProduct(z));
			Vector3d r0 = y.CrossProduct(z) / det, r1 = z.CrossProduct(x) / det, r2 = x.CrossProduct(y) / det;
			return new Matrix3d(new[] { r0.X, r0.Y, r0.Z, -r0.DotProduct(t), r1.X, r1.Y, r1.Z, -r1.DotProduct(t), r2.X, r2.Y, r2.Z, -r2.DotProduct(t), 0, 0, 0, 1 });
		}

		public static Matrix3d operator *(Matrix3d a, Matrix3d b)
		{
			double[] r = new double[16];
			for (int i = 0; i < 16; i++)
			{
				for (int k = 0; k < 4; k++)
				{
					r[i] += a.m[i / 4 * 4 + k] * b.m[k * 4 + i % 4];
				}
			}
			return new Matrix3d(r);
		}

		public CoordinateSystem3d CoordinateSystem3d => new CoordinateSystem3d(new Point3d(Column(3).ToArray()), Column(0), Column(1));
	}

	public struct CoordinateSystem3d
	{
		public readonly Point3d Origin;
		public readonly Vector3d Xaxis, Yaxis;

		public CoordinateSystem3d(Point3d origin, Vector3d xAxis, Vector3d yAxis)
		{
			Origin = origin;
			Xaxis = xAxis;
			Yaxis = yAxis;
		}

		public Vector3d Zaxis => Xaxis.CrossProduct(Yaxis);
	}

	public class Plane
	{
		internal readonly Vector3d XAxis, Normal;

		public Plane(Point3d origin, Vector3d uAxis, Vector3d vAxis)
		{
			// The origin is not kept, unlike AutoCAD's Plane, which keeps a point on the plane.
			XAxis = uAxis.GetNormal();
			Normal = uAxis.CrossProduct(vAxis).GetNormal();
		}
	}

	#endregion

	#region Curves

	public class Line3d
	{
		internal readonly Point3d PointOnLine;
		internal readonly Vector3d Direction;

		public Line3d(Point3d point1, Point3d point2)
		{
			PointOnLine = point1;
			Direction = point2 - point1;
		}

		// The crossing point of the two unbounded lines, or null when they are parallel or skew
		public Point3d[] IntersectWith(Line3d other)
		{
			Vector3d n = Direction.CrossProduct(other.Direction), w = other.PointOnLine - PointOnLine;
			if (n.Length < 1e-10)
				return null;
			Point3d p1 = PointOnLine + Direction * (w.CrossProduct(other.Direction).DotProduct(n) / n.DotProduct(n));
			Point3d p2 = other.PointOnLine + other.Direction * (w.CrossProduct(Direction).DotProduct(n) / n.DotProduct(n));
			return p1 == p2 ? new[] { p1 } : null;
		}
	}

	public class CircularArc3d
	{
		/// <summary>
		/// Only the center and radius are kept; AutoCAD's CircularArc3d also keeps the arc's start
		/// and end points, its normal and its angles.
		/// </summary>
		public readonly Point3d Center;
		public readonly double Radius;

		// The circle through three points: its center from the two chords that meet at the end point
		public CircularArc3d(Point3d startPoint, Point3d pointOnArc, Point3d endPoint)
		{
			Vector3d a = startPoint - endPoint, b = pointOnArc - endPoint, n = a.CrossProduct(b);
			Center = endPoint + (b * a.DotProduct(a) - a * b.DotProduct(b)).CrossProduct(n) / (2 * n.DotProduct(n));
			Radius = (startPoint - Center).Length;
		}
	}

	#endregion
}
