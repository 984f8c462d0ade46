// Stand-in for TextMesh Pro (an engine package, not rebuilt): a UI text that holds its string.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        /// <summary>
        /// A plain field here; in TextMesh Pro, text is a property whose setter rebuilds the mesh.
        /// </summary>
        public string text = "";
    }
}
