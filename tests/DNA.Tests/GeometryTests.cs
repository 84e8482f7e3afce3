/*
 * Checks pure geometric helpers in Tools against values worked out by hand, with no database
 * involved.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Xunit;
using static DNA.Tests.Helpers;

namespace DNA.Tests
{
	// Pure measures and ECS matrices, with values worked out by hand
	public class GeometryTests
	{
		[Fact]
		public void AnglesAndPoints()
		{
			Assert.Equal(180, Math.PI.RadiansToDegrees(), 9);
			Assert.Equal(Math.PI / 2, 90.0.DegreesToRadians(), 9);
			// The offsets (2, 3) are added to X and Y, and the expected point has Z 0, not the
			// input's 7.
			Assert.Equal(P(3, 5), P(1, 2, 7).GetPoint(2, 3));
			Assert.Equal(P(1, 2), P(1, 0).GetPolarPoint(Math.PI / 2, 2));
			Assert.Equal(P(2, 3), Tools.GetMidPoint(P(0, 0, 4), P(4, 6)));
		}

		[Fact]
		public void CenterOfThreePoints()
		{
			double radius;
			// The points (0, 0), (1, 1) and (2, 0) each lie 1 from (1, 0).
			Assert.Equal(P(1, 0), Tools.GetCenOf3Pt(P(0, 0), P(1, 1), P(2, 0), out radius));
			Assert.Equal(1, radius, 9);
			// A circle off the XY plane
			Assert.Equal(P(1.0 / 3, 1.0 / 3, 1.0 / 3), Tools.GetCenOf3Pt(P(1, 0, 0), P(0, 1, 0), P(0, 0, 1), out radius));
			// Each unit point is √(4/9 + 1/9 + 1/9) = √(2/3) from the centroid.
			Assert.Equal(Math.Sqrt(2.0 / 3), radius, 9);
		}

		[Fact]
		public void IntersectionOfUnboundedLines()
		{
			Assert.Equal(P(1, 1), Tools.GetIntersectPoint(P(0, 0), P(2, 2), P(0, 2), P(2, 0)));
			// Beyond the ends of both lines
			Assert.Equal(P(3, 0), Tools.GetIntersectPoint(new Line(P(0, 0), P(1, 0)), new Line(P(3, 1), P(3, 2))));
		}

		[Fact]
		public void EcsToWcsMatrix()
		{
			CoordinateSystem3d wcs = Tools.GetEcsToWcsMatrix(P(5, 0), Vector3d.ZAxis).CoordinateSystem3d;
			Assert.Equal(Point3d.Origin, wcs.Origin);
			Assert.Equal(Vector3d.XAxis, wcs.Xaxis);

			Vector3d z = new Vector3d(1, 1, 1).GetNormal();
			CoordinateSystem3d ecs = Tools.GetEcsToWcsMatrix(P(5, 0), z).CoordinateSystem3d;
			Assert.Equal(P(5, 0), ecs.Origin);
			// Away from Z, the X axis is Z × N: (0, 0, 1) × (1, 1, 1) = (-1, 1, 0), normalised.
			Assert.Equal(new Vector3d(-1, 1, 0).GetNormal(), ecs.Xaxis);
			Assert.Equal(z, ecs.Zaxis);
			Assert.Equal(P(5, 0) + z, P(0, 0, 1).TransformBy(Tools.GetEcsToWcsMatrix(P(5, 0), z)));

			// Near the Z axis the arbitrary axis comes from the Y axis
			Vector3d nearZ = new Vector3d(0.01, 0, 1).GetNormal();
			// Y × N for N = (x, 0, z) is (z, 0, -x).
			Assert.Equal(new Vector3d(nearZ.Z, 0, -nearZ.X), nearZ.GetEcsXAxis());
		}
	}
}
