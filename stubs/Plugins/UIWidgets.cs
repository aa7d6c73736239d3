// Stand-in for the UIWidgets plugin pieces that src/ uses.
namespace UIWidgets
{
	/// <summary>An Image with the plugin's extra drawing options (none drawn here).</summary>
	public class ImageAdvanced : UnityEngine.UI.Image { }
}
