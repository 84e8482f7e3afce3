// Stand-in for AutoCAD's API (Autodesk.AutoCAD.Internal): display helpers of a host that has no screen.
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal
{
	public static class Utils
	{
		// Text and graphics screen: the stand-in has none to switch between
		public static void TextScr()
		{
		}

		public static void GraphScr()
		{
		}
	}

	public static class LayerUtilities
	{
		public const int RegenPending = 1;

		// Hundredths of a millimetre at 96 dots an inch, and at least one pixel
		public static int LineWeightToPixel(LineWeight lineWeight) => Math.Max(1, (int)Math.Round((int)lineWeight * 96 / 2540.0));

		// Marks the layers for regeneration: the stand-in draws nothing
		public static void RegenLayers(ObjectId[] layerIds, int regenPending)
		{
		}
	}
}
