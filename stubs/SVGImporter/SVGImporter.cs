// Stand-in for the SVGImporter plug-in (vector graphics for Unity), which is not here. It keeps
// the asset and colour a renderer is given and draws nothing, like the rest of the engine stand-in.
using UnityEngine;

namespace SVGImporter
{
	/// <summary>An imported vector image; the stand-in holds no shapes.</summary>
	public class SVGAsset : Object
	{
	}

	/// <summary>Shows an SVGAsset on its GameObject.</summary>
	public class SVGRenderer : MonoBehaviour
	{
		private Color m_color = Color.white;

		public SVGAsset vectorGraphics { get; set; }
		public Color color { get { return m_color; } set { m_color = value; } }
		public int sortingOrder { get; set; }
	}
}
