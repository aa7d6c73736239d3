// Stand-in for the UIWidgets plugin pieces that src/ uses.
namespace UIWidgets
{
	/// <summary>An Image with the plugin's extra drawing options (none drawn here).</summary>
	public class ImageAdvanced : UnityEngine.UI.Image { }
}

namespace UIWidgets
{
	/// <summary>Lets a person drag the object (no pointer here: it only keeps its switch).</summary>
	public class Draggable : UnityEngine.MonoBehaviour { }
	public class DraggableHandle : UnityEngine.MonoBehaviour { }
}
